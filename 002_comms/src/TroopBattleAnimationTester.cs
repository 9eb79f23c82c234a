/*
 * A debug overlay on the app object with Prev, Next and Close buttons over the current world view.
 * On each GUI pass it finds every troop sub-view, steps their animation events when Prev or Next
 * is pressed, and draws each one's animation name. Close removes the component.
 */
using UnityEngine;

public class TroopBattleAnimationTester : MonoBehaviour
{
	public static TroopBattleAnimationTester Create()
	{
		return NGUITools.AddMissingComponent<TroopBattleAnimationTester>(App.Instance.gameObject);
	}

	public void OnGUI()
	{
		WorldView current = WorldView.Current;
		if (current == null)
		{
			return;
		}
		GUILayout.BeginArea(new Rect(300f, 200f, Screen.width - 300, 300f));
		GUILayout.BeginHorizontal();
		bool prevPressed = GUILayout.Button("< Prev", GUILayout.Width(120f), GUILayout.Height(80f));
		bool nextPressed = GUILayout.Button("Next >", GUILayout.Width(120f), GUILayout.Height(80f));
		GUILayout.FlexibleSpace();
		bool closePressed = GUILayout.Button("Close", GUILayout.Width(120f), GUILayout.Height(80f));
		bool cyclePressed = nextPressed || prevPressed;
		TroopSubViewComponent[] subViews = current.GetComponentsInChildren<TroopSubViewComponent>();
		foreach (TroopSubViewComponent troopSubViewComponent in subViews)
		{
			if (cyclePressed)
			{
				// Next passes true and Prev passes false to the cycle call.
				bool invert = nextPressed;
				troopSubViewComponent.DebugCycleAnimationEvents(invert);
			}
			troopSubViewComponent.DebugDrawAnimationName();
		}
		GUILayout.EndVertical();
		GUILayout.EndArea();
		if (closePressed)
		{
			Object.Destroy(this);
		}
	}
}
