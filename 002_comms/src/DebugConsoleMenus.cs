using UnityEngine;

/// <summary>
/// The debug console's menus: switches for the device's debug settings (each takes effect on the
/// next start) and app controls.
/// </summary>
public class DebugConsoleMenus
{
	public DebugConsoleMenus()
	{
		JBConsoleMenu menu = JBConsole.instance.Menu;
		AddSwitch(menu, "Debug/Offline (mocked comms)", "debug-mocked-comms");
		AddSwitch(menu, "Debug/Dev login", "debug-dev-login");
		AddSwitch(menu, "Debug/Skip requirements", "debug-skip-reqs");
		AddSwitch(menu, "Debug/Debug troops", "debug-troops");
		AddSwitch(menu, "Debug/Show performance", "debug-show-performance");
		menu.Add("Debug/Troop animations", () => TroopBattleAnimationTester.Create());
		menu.Add("App/Save settings", PlayerPrefs.Save);
		menu.Add("App/Quit", Application.Quit);
	}

	private static void AddSwitch(JBConsoleMenu menu, string path, string key)
	{
		menu.Add(path, () =>
		{
			bool on = PlayerPrefs.GetInt(key, 0) == 0;
			PlayerPrefs.SetInt(key, on ? 1 : 0);
			PlayerPrefs.Save();
			Logger.InfoCh("UI", path + (on ? " on" : " off"));
		});
	}
}
