using UnityEngine;

/// <summary>
/// Debug overlay that steps troop animation events on every troop under the current WorldView.
/// </summary>
public class TroopBattleAnimationTester : MonoBehaviour
{
	public static TroopBattleAnimationTester Create()
	{
		// Attaches to the App object, so repeated Create calls reuse one tester.
		GameObject gameObject = App.Instance.gameObject;
		return NGUITools.AddMissingComponent<TroopBattleAnimationTester>(gameObject);
	}

	public void OnGUI()
	{
		WorldView current = WorldView.Current;
		// Draws nothing until a world view exists.
		if (current == null)
		{
			return;
		}
		GUILayout.BeginArea(new Rect(300f, 200f, Screen.width - 300, 300f));
		GUILayout.BeginHorizontal();
		bool flag = GUILayout.Button("< Prev", GUILayout.Width(120f), GUILayout.Height(80f));
		bool flag2 = GUILayout.Button("Next >", GUILayout.Width(120f), GUILayout.Height(80f));
		GUILayout.FlexibleSpace();
		bool flag4 = GUILayout.Button("Close", GUILayout.Width(120f), GUILayout.Height(80f));
		// Either button cycles every troop in the same frame; invert is true only for Next.
		bool flag3 = flag2 || flag;
		TroopSubViewComponent[] componentsInChildren = current.GetComponentsInChildren<TroopSubViewComponent>();
		foreach (TroopSubViewComponent troopSubViewComponent in componentsInChildren)
		{
			if (flag3)
			{
				bool invert = flag2;
				troopSubViewComponent.DebugCycleAnimationEvents(invert);
			}
			troopSubViewComponent.DebugDrawAnimationName();
		}
		GUILayout.EndVertical();
		GUILayout.EndArea();
		if (flag4)
		{
			// Removes only this component; the App object stays.
			Object.Destroy(this);
		}
	}
}
