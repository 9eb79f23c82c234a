// Stand-in for JBConsole's JBCVisibleOnPress: the console's show-on-press component; no input reaches it here.
using UnityEngine;

public class JBCVisibleOnPress : MonoBehaviour
{
	public static JBCVisibleOnPress RegisterToConsole()
	{
		GameObject go = JBConsole.Start().gameObject;
		JBCVisibleOnPress component = go.GetComponent<JBCVisibleOnPress>();
		if (component == null)
		{
			component = go.AddComponent<JBCVisibleOnPress>();
		}
		return component;
	}
}
