/*
 * Holds a player's flag, league, previous online time and level, copying them to and from the
 * profile transfer object, and stores named on/off switches in the parent profile's extra data.
 * Level-up works as a loop: PopulateFromTO or SetPlayerLevel resolves CurrentLevel and NextLevel
 * from config. For a UserProfile, CheckLevel then queues an update command once XP covers the next
 * level's requirement, and an XP gain reported through the resource subscription made in SetParent
 * runs the check again. The name helpers share a static list, loaded lazily from a
 * newline-separated text resource, for detecting and masking listed substrings.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using com.torvinex.wolf.config;

public class PlayerInfo : PlayerComponent {

	public long previousOnlineTime;
	public int LeagueLevel;
	private int Level = 1;
	private PlayerLevel CurrentLevel;
	private PlayerLevel NextLevel;
	public static string[] nameVaildString = null;
	public static UnityEngine.TextAsset txt = null;

	public PersonalFlag Flag { get; protected set; }

	public override void PopulateFromTO(com.torvinex.wolf.model.PlayerTO to) {
		base.PopulateFromTO(to);
		com.torvinex.wolf.model.ProfileTO prof = to.profile;
		this.Flag = prof.flag;
		this.LeagueLevel = prof.league;
		this.previousOnlineTime = prof.previousOnlineTime;
		// Non-positive server levels are clamped, e.g. a level of 0 is treated as level 1.
		this.Level = prof.level <= 0 ? 1 : prof.level;
		// Scans the config levels for the first entry matching Level; the next level is the entry
		// numbered one higher.
		foreach(PlayerLevel playerLevel in Config.Shared.playerLevels) {
			if(playerLevel.level == Level) {
				this.CurrentLevel = playerLevel;
				this.NextLevel = GetNextPlayerLevel(playerLevel);
				break;
			}
		}
		if(this.CurrentLevel == null) {
			Logger.Error("Unable to find PlayerLevel for level '" + Level + "' in the config.");
		}

		// Only a UserProfile checks for a level-up, so loading another player's profile never
		// enqueues a level command.
		if(Profile is UserProfile) {
			CheckLevel();
		}
	}

	public override void PopulateToTO(com.torvinex.wolf.model.PlayerTO to) {
		base.PopulateToTO(to);
		com.torvinex.wolf.model.ProfileTO prof = to.profile;
		prof.flag = Flag;
		prof.league = LeagueLevel;
		prof.previousOnlineTime = previousOnlineTime;
		prof.level = Level;
	}

	public event Action<PersonalFlag> FlagUpdated;

	public void SetPersonalFlag(PersonalFlag flag) {
		this.Flag = flag;
		if(FlagUpdated != null) {
			FlagUpdated(flag);
		}
	}

	public int NameChangesAvailable {
		get {
			return profileExtraTo.nameChangesAvailable;
		}
		set {
			profileExtraTo.nameChangesAvailable = value;
		}
	}

	public event Action SwitchesChanged;

	/// <summary>
	/// Returns whether the switch array actually changed. Passing sendToServer false lets a caller
	/// batch several changes and send once, as SetVersionSwitch does.
	/// </summary>
	public bool SetSwitch(string switchId, bool value, bool sendToServer = true) {
		bool current = profileExtraTo.switches.Contains(switchId), changed = value != current;
		if(changed) {
			if(value) {
				ArrayUtils.AddToArray(ref profileExtraTo.switches, switchId);
			} else {
				ArrayUtils.RemoveFromArray(ref profileExtraTo.switches, switchId);
			}
			if(SwitchesChanged != null) {
				SwitchesChanged();
			}
			if(sendToServer) {
				Profile.SendSwitches();
			}
		}
		return changed;
	}

	public bool HasSwitch(string switchId) {
		return profileExtraTo.switches.Contains(switchId);
	}


	public int TutorialGroup {
		get {
			if(GameFeatures.Instance.Features_OverrideTutorialGroup > 0) {
				return GameFeatures.Instance.Features_OverrideTutorialGroup;
			}
			return profileExtraTo.tutorialGroup;
		}
	}

	public static string CropName(string name) {
		if(name != null) {
			name = name.Trim();
			if(name.Length > Config.Shared.globals.maxPlayerName) {
				name = name.Substring(0, Config.Shared.globals.maxPlayerName);
			}
		}
		return name;
	}

	public static bool IsNameValid(string name) {
		// The minimum length is checked on the trimmed name and the maximum on the name as given.
		return name != null && name.Trim().Length >= Config.Globals.minPlayerName && name.Length <= Config.Shared.globals.maxPlayerName && CharUtils.IsValidNameInput(name);
	}

	/// <summary>
	/// Splits the resource text on '\n' and drops the TextAsset reference once parsed; any
	/// exception is logged and leaves nameVaildString null, so callers retry the load next time.
	/// </summary>
	public static void initNameVaild() {
		Yodo1.Utils.DebugColorG("InitNameVaild");
		try {
			if (txt == null) {
				txt = UnityEngine.Resources.Load("nameVaild") as UnityEngine.TextAsset;
			}
			if (txt != null) {
				nameVaildString = txt.text.Split('\n');
				txt = null;
			}
		} catch(Exception e) {
			UnityEngine.Debug.LogError("nameVaild == null " + e);
		}
	}

	/// <summary>
	/// Rejects null or empty names, and also every name while the list cannot be loaded; otherwise
	/// a name fails if it contains any non-empty list entry.
	/// </summary>
	public static bool IsYodo1NameValid(string name) {
		Yodo1.Utils.DebugColorG("IsYodo1NameValid");
		if (name == null || name.Equals(string.Empty)) {
			return false;
		}
		if (nameVaildString == null) {
			initNameVaild();
			if (nameVaildString == null) {
                return false;
            }
		}
		for (int i = 0; i < nameVaildString.Length; i++) {
			if (nameVaildString[i].Equals(string.Empty)) {
				continue;
			}
			if (name.Contains(nameVaildString[i])) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Only the first entry found in the name is masked, though every occurrence of it is replaced:
	/// with entry "ab", "xabyab" becomes "x***y***" and later entries are not checked.
	/// </summary>
	public static string ReplaceName(string name) {
		Yodo1.Utils.DebugColorG("ReplaceName");
		if (name == null || name.Equals(string.Empty)) {
			return string.Empty;
		}
		if (nameVaildString == null) {
			initNameVaild();
			if (nameVaildString == null) {
				return string.Empty;
			}
		}
		for (int i = 0; i < nameVaildString.Length; i++) {
			if (nameVaildString[i].Equals(string.Empty)) {
				continue;
			}
			if (name.Contains(nameVaildString[i])) {
				name = name.Replace(nameVaildString[i], "***");
				return name;
			}
		}
		return name;
	}
	
	public void SetVersionSwitch() {
		string[] switches = profileExtraTo.switches;
		
		// Find the "current" versions.
		var pattern = @"^client-version-\d+-\d+$";
		var current = switches.Where(switchId => Regex.IsMatch(switchId, pattern)).ToList();
		
		// Find the client version.
		string[] version = "1.0.0.20".Split('.');
		var major = version.ElementAtClamped(0); var minor = version.ElementAtClamped(1);
		// Reconstruct the switch id.
		var desiredVersion = "client-version-" + major + "-" + minor;
		
		var wereChanges = false;
		// For each "current" version, remove it, if it's not "correct".
		foreach(var switchId in current) {
			if(switchId != desiredVersion && SetSwitch(switchId, false, false)) {
				wereChanges = true;
			}
		}
		
		// Finally, enable the desired version.
		if(SetSwitch(desiredVersion, true, false)) {
			wereChanges = true;
		}
		
		if(wereChanges) {
			Profile.SendSwitches();
		}
	}
	
	public static PlayerLevel GetNextPlayerLevel(PlayerLevel currentLevel) {
		if(currentLevel == null) {
			return null;
		}
		int nextLevel = currentLevel.level + 1;
		foreach(PlayerLevel pl in Config.Shared.playerLevels) {
			if(pl.level == nextLevel) {
				return pl;
			}
		}
		return null;
	}
	
	private bool levelUpIsQueued = false;
	
	/// <summary>
	/// levelUpIsQueued stops repeated XP changes from enqueueing a second command before
	/// SetPlayerLevel applies the first. A level-up is queued only when the XP resource covers
	/// NextLevel.xpRequired.
	/// </summary>
	private void CheckLevel() {
		if(NextLevel == null) {
			NextLevel = GetNextPlayerLevel(CurrentLevel);
		}
		if(NextLevel != null && !levelUpIsQueued && NextLevel.level > Level) {
			var res = ConfigUtils.CreateResource(ResourceType.XP, NextLevel.xpRequired);
			if(Profile.Resources.CanAfford(res)) {
				levelUpIsQueued = true;
				Session.Instance.Queues.QueueNonBattle(() => comms.UpdatePlayerLevelCommand.CreateAndEnqueue(CurrentLevel, NextLevel));
			}
		}
	}
	
	/// <summary>
	/// Gives the fraction of the next level's requirement held as XP, e.g. 50 XP against 200
	/// required gives 0.25; it is 0 when there is no next level.
	/// </summary>
	public float GetXpAsProportionOfNextLevel() {
		if(NextLevel == null) {
			NextLevel = GetNextPlayerLevel(CurrentLevel);
		}
		if(NextLevel != null) {
			int xp = Profile.Resources.Get(ResourceType.XP);
			int denom = NextLevel.xpRequired;
			return (float)xp / (float)denom;
		}
		return 0;
	}
	
	/// <summary>
	/// Null or unchanged levels are ignored. Clearing the queued flag before CheckLevel lets
	/// several level-ups chain when XP covers more than one level.
	/// </summary>
	public void SetPlayerLevel(PlayerLevel newLevel) {
		if(newLevel != null && newLevel != CurrentLevel) {
			this.levelUpIsQueued = false;
			this.CurrentLevel = newLevel;
			this.NextLevel = GetNextPlayerLevel(newLevel);
			this.Level = newLevel.level;
			NotifyPlayerLevelChange();
			// If we've maxed out, stop. Otherwise recheck to see if can afford further levelling.
			CheckLevel();
		}
	}
	
	public event Action LevelChanged;
	private void NotifyPlayerLevelChange() {
		if(LevelChanged != null) {
			LevelChanged();
		}
	}
	
	public int GetLevel() {
		return Level;
	}
	
	private void HandleResourceChanged(ResourceType type, int amount, int diff) {
		// Don't care about delta, so no need to check the resource should be added.
		// If it will be added, profile resources should be up to date.
		if(Profile is UserProfile && type == ResourceType.XP && diff > 0) {
			CheckLevel();
		}
	}
	
	public override void SetParent(PlayerProfile profile) {
		// Unsubscribes from the previous parent's resources so a re-parented component does not
		// react to two profiles.
		if(Profile != null) {
			Profile.Resources.Changed -= HandleResourceChanged;
		}
		base.SetParent(profile);
		Profile.Resources.Changed += HandleResourceChanged;
	}
	
	/// <summary>
	/// With levels 1 to 3 requiring 0, 100 and 200, Level 2 and cumulative true: currentXP is 100
	/// and nextXP is 300, then the session profile's XP is added to currentXP. nextXP stays -1 when
	/// there is no next level.
	/// </summary>
	public void GetCurrentAndNextXP(out int currentXP, out int nextXP, bool cumulative) {
		currentXP = 0;
		nextXP = -1;
		if(cumulative) {
			foreach(var plevel in Config.Shared.playerLevels) {
				if(plevel.level <= Level) {
					currentXP += plevel.xpRequired;
				}
			}
		}
		if(NextLevel != null) {
			nextXP = currentXP + NextLevel.xpRequired;
		}
		currentXP += Session.Instance.Profile.Resources.Get(ResourceType.XP);
	}
}
