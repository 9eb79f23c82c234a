/*
 * Shows notification settings as five two-tab toggles, with tab 1 meaning enabled and tab 0
 * disabled. Start copies the profile's disabled list, sets each toggle from it, and by config
 * shows either the enabled or the disabled feature panel. Close rebuilds the list from the toggles
 * and tracks one event per changed pref. Only when something changed does it write the list back
 * to the profile and send it.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

public class NotificationsDialog : MonoBehaviour {

    [SerializeField]
    private GameObject enabledFeature;

    [SerializeField]
    private GameObject disabledFeature;

    [SerializeField]
    private SATabbedUI buildingsToggle;

    [SerializeField]
    private SATabbedUI stonesToggle;

    [SerializeField]
    private SATabbedUI promotionsToggle;

    [SerializeField]
    private SATabbedUI defencesToggle;

    [SerializeField]
    private SATabbedUI alliancesToggle;

    /// <summary>
    /// A copy of the profile array, so the toggles change nothing in the profile until Close
    /// commits.
    /// </summary>
    private List<NotificationPref> disabledNotifications;

    /// <summary>
    /// Set at the end of Start; before then the list is still null, and Close does nothing.
    /// </summary>
    private bool initialized;

	public static NotificationsDialog Show()
	{
        var resource = (GameObject)ResourceLoader.Instance.Load(Config.Shared.uiConfig.notificationsDialog);
        var dialog = RootUI.AddDialogPrefab(resource).GetComponent<NotificationsDialog>();

        return dialog;	
	}

    private void Start() {
        GameObjectUtils.SetActiveIfExists(enabledFeature, ConfigUtils.Resolve(Config.Shared.feature.notificationPrefs));
        GameObjectUtils.SetActiveIfExists(disabledFeature, !ConfigUtils.Resolve(Config.Shared.feature.notificationPrefs));

        // Reads the session profile, so a profile must be loaded before Start.
        disabledNotifications = new List<NotificationPref>(Session.Instance.Profile.snsPreferenceTO.disabledNotifications);

        if (buildingsToggle != null) {
            buildingsToggle.SetActiveTab(isEnabled(NotificationPref.NEVER_11_BUILDING_COMPLETE) ? 1 : 0);
        }

        if (stonesToggle != null) {
            stonesToggle.SetActiveTab(isEnabled(NotificationPref.NEVER_33_ITEM_COLLECTED) ? 1 : 0);
        }

        if (promotionsToggle != null) {
            promotionsToggle.SetActiveTab(isEnabled(NotificationPref.NEVER_30_PROMO_IMPORTANT) ? 1 : 0);
        }

        if (defencesToggle != null) {
            defencesToggle.SetActiveTab(isEnabled(NotificationPref.DEFENCE_NOTIFICATION) ? 1 : 0);
        }

        if (alliancesToggle != null) {
            alliancesToggle.SetActiveTab(isEnabled(NotificationPref.ALLIANCE_REQUEST_RECIEVED_4) ? 1 : 0);
        }

        initialized = true;
    }

    private bool isEnabled(NotificationPref pref) {
        return !disabledNotifications.Contains(pref);
    }

    public void Close() {

        if (!initialized) {
            return;
        }

        var changed = false;

        var originalDisabledNotifications = new HashSet<NotificationPref>();

        foreach (var pref in disabledNotifications) {
            originalDisabledNotifications.Add(pref);
        }

        // Only the five prefs tied to toggles are added back, so any other pref that was disabled
        // is left out and reported below as enabled. A missing toggle likewise leaves its pref
        // enabled.
        disabledNotifications.Clear();

        if (buildingsToggle != null && buildingsToggle.ActiveTabIndex == 0) {
            disabledNotifications.Add(NotificationPref.NEVER_11_BUILDING_COMPLETE);
        }

        if (stonesToggle != null && stonesToggle.ActiveTabIndex == 0) {
            disabledNotifications.Add(NotificationPref.NEVER_33_ITEM_COLLECTED);
        }

        if (promotionsToggle != null && promotionsToggle.ActiveTabIndex == 0) {
            disabledNotifications.Add(NotificationPref.NEVER_30_PROMO_IMPORTANT);
        }

        if (defencesToggle != null && defencesToggle.ActiveTabIndex == 0) {
            disabledNotifications.Add(NotificationPref.DEFENCE_NOTIFICATION);
        }

        if (alliancesToggle != null && alliancesToggle.ActiveTabIndex == 0) {
            disabledNotifications.Add(NotificationPref.ALLIANCE_REQUEST_RECIEVED_4);
        }

        // Newly disabled prefs log quantity 0: switching buildings from tab 1 to tab 0 logs
        // NEVER_11_BUILDING_COMPLETE with 0.
        foreach (var pref in disabledNotifications) {
            if (!originalDisabledNotifications.Contains(pref)) {
                Analytics.TrackEvent("notification.prefchanged", new Dictionary<string, string>
                    {
                        { "app_funnel_page", "notification_settings" },
                        {"ig_item", pref.ToString() },
                        {"ig_item_quantity", "0" }
                    });

                changed = true;
            }
        }

        // Prefs that were disabled before and are no longer disabled log quantity 1.
        foreach (var pref in originalDisabledNotifications) {
            if (!disabledNotifications.Contains(pref)) {
                Analytics.TrackEvent("notification.prefchanged", new Dictionary<string, string>
                    {
                        { "app_funnel_page", "notification_settings" },
                        {"ig_item", pref.ToString() },
                        {"ig_item_quantity", "1" }
                    });

                changed = true;
            }
        }

        if (changed) {
            Session.Instance.Profile.snsPreferenceTO.disabledNotifications = disabledNotifications.ToArray();
            Session.Instance.Profile.SendDisabledNotifications();
        }
    }
}
