/*
 * Runs the settings dialog. On start it opens the chosen tab, loads the volume sliders and on/off
 * toggles from stored device and sound settings, and wires their change events. Each frame it
 * refreshes the player's name, remaining name changes and faction button from the session profile.
 * Slider moves are written to DeviceSettings and then applied to Sound, and the toggle tabs map
 * index 1 to on and 0 to off. ShowLanguageTab sets a field after Show returns, and Start, which
 * Unity runs later, opens the tab that field names.
 */
using System;
using System.Linq;
using UnityEngine;
using com.torvinex.wolf.config;

public class SettingsDialog : BaseDialog
{
	[SerializeField] private SATabbedUI tabs;
	[SerializeField] private UISlider musicSlider;
	[SerializeField] private UISlider sfxSlider;
	[SerializeField] private SATabbedUI musicToggle;
	[SerializeField] private SATabbedUI sfxToggle;
	[SerializeField] private UILabel playerName;
	[SerializeField] private UILabel changeNameLeft;
	[SerializeField] private ButtonSymbol changeNameButton;
	[SerializeField] private ButtonSymbol factionButton;

	[SerializeField] public UILabel appVersion;

	[SerializeField] private NotificationsDialog notificationsTab;

	[SerializeField] private ButtonSymbol languageTab;

	/// <summary>
	/// Tab opened by Start. It stays 0, the first tab, unless ShowLanguageTab sets it to the
	/// language tab's position in the tab list.
	/// </summary>
	private int defaultTabIndex;

	public static SettingsDialog Show()
	{
		return RootUI.AddDialogPrefab(ResourceLoader.Instance.Load(Config.Shared.uiConfig.settingsDialog)).GetComponent<SettingsDialog>();
	}

	public static SettingsDialog ShowLanguageTab()
	{
		SettingsDialog dialog = SettingsDialog.Show();
		dialog.defaultTabIndex = dialog.tabs.Tabs.FindIndex(x => x == dialog.languageTab);
        return dialog;
    }

	public SATabbedUI GetTabs()
	{
		return tabs;
	}

	protected override void Start()
	{
		base.Start();
		
		tabs.SetActiveTab(defaultTabIndex);

		if (musicSlider != null)
		{
			musicSlider.value = DeviceSettings.MusicVolume;
			EventDelegate.Add(musicSlider.onChange, HandleMusicSliderChange);
		}
		
		if (sfxSlider != null)
		{
			sfxSlider.value = DeviceSettings.SfxVolume;
			EventDelegate.Add(sfxSlider.onChange, HandleSfxSliderChange);
		}

		if (musicToggle != null)
		{
			musicToggle.TabChanged += HandleMusicToggleChange;
			// Tab 1 means enabled and tab 0 disabled. The toggle handlers below read the same
			// mapping back.
			musicToggle.SetActiveTab(Sound.MusicEnabled? 1 : 0);
		}

		if (sfxToggle != null)
		{
			sfxToggle.TabChanged += HandleSfxToggleChange;
			sfxToggle.SetActiveTab(Sound.SfxEnabled? 1 : 0);
		}

		// The version label is hidden every time the dialog starts.
		GameObjectUtils.SetActiveIfExists(appVersion, false);
    }

    public override void Close()
    {
        base.Close();

        // The notifications tab is closed separately, after the base close, and only when one is
        // assigned.
        if(notificationsTab != null)
        {
            notificationsTab.Close();
        }
    }

    private bool notificationsActive()
    {
        // Without a profile there are no stored preferences, so notifications count as on.
        if (!Session.HasProfile) return true; // default setting
        com.torvinex.wolf.config.NotificationPref[] disabled = Session.Instance.Profile.snsPreferenceTO.disabledNotifications;
        // Notifications count as on only when no kind is disabled, which means the list is null or
        // empty.
        return disabled == null ||  disabled.Count() == 0; // if there are no elements in there then notifications are on!
    }

	protected override void Update()
	{
		base.Update();

		// This runs every frame, so a rename or a used name change shows without reopening the
		// dialog. With no profile the labels keep whatever they last showed.
		if (Session.HasProfile)
		{
			var profile = Session.Instance.Profile;

			PopulateUtil.Populate(playerName, profile.Name);

            string countString = StringUtils.AddCommasToNumber(profile.Info.NameChangesAvailable);
            // The formatted count is substituted for [count] in the translated text.
            PopulateUtil.Populate(changeNameLeft, Lang.Tran("change-name-left", "count", countString, "Changes left: [count]"));
            if (changeNameButton)
            {
				// The rename button is usable only while at least one name change is left.
				changeNameButton.Enabled = profile.Info.NameChangesAvailable > 0;
            }
			// The faction button shows only when the player has a faction that has not yet been
			// confirmed.
			GameObjectUtils.SetActiveIfExists(factionButton, profile.Faction.HasFaction() && !profile.Info.HasSwitch(SwitchNames.FactionConfirmed));
        }
	}

	public void ChangeNameClicked()
	{
		NamePlayerDialog.ShowRename();
	}

	/// <summary>
	/// Until it is confirmed, the faction the player was given may be kept or swapped for its
	/// rival.
	/// </summary>
	public void FactionClicked()
	{
		FactionConfig own = Session.Instance.Profile.Faction.Faction;
		BasicDialog.Show(new BasicDialog.DialogData
		{
			Title = Lang.Tran("faction-confirm-title", "Choose your faction"),
			Buttons = new System.Collections.Generic.Dictionary<string, Action>
			{
				{ Lang.Tran(own.name), () => comms.ConfirmFactionCommand.CreateAndEnqueue(own) },
				{ Lang.Tran(own.rivalFaction.name), () => comms.ConfirmFactionCommand.CreateAndEnqueue(own.rivalFaction) }
			}
		});
	}

    public void HandleNotificationCliked()
    {
        NotificationsDialog.Show();
    }

    private void HandleMusicSliderChange()
	{
		// The value is stored first, and Sound is then given the stored value.
		DeviceSettings.MusicVolume = musicSlider.value;
		Sound.SetMusicVolume(DeviceSettings.MusicVolume);
	}
	
	private void HandleSfxSliderChange()
	{
		DeviceSettings.SfxVolume = sfxSlider.value;
		Sound.SetSfxVolume(DeviceSettings.SfxVolume);
	}
	
	private void HandleMusicToggleChange(int value)
	{
		Sound.MusicEnabled = value == 1;
	}
	
	private void HandleSfxToggleChange(int value)
	{
		Sound.SetAndBroadcastSfxSetting(value == 1);
	}
}
