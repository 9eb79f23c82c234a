// Stand-in for JBConsole's console: holds its menu and visibility for the game's console code; draws nothing.
using System;
using UnityEngine;

public class JBConsole : MonoBehaviour
{
	public static JBConsole instance { get; private set; }

	public readonly JBConsoleMenu Menu = new JBConsoleMenu();

	public event Action OnVisiblityChanged;

	bool visible = true;

	public static JBConsole Start()
	{
		if (!instance)
		{
			GameObject go = new GameObject("JBConsole");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<JBConsole>();
		}
		return instance;
	}

	public bool Visible
	{
		get { return visible; }
		set
		{
			if (visible != value)
			{
				visible = value;
				if (OnVisiblityChanged != null)
				{
					OnVisiblityChanged();
				}
			}
		}
	}
}
