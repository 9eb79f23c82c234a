/*
 * Aggregates a player's components, resources, alliance membership and village world, and converts
 * them to and from a PlayerTO. Each component is registered in the constructor and bound through
 * SetParent. On loading, profile fields and extra data are set first, then every component reads
 * the transfer object, then the alliance and world are built, and finally every component gets
 * FinishedPopulatingFromTo. On saving, the profile, alliance and layout are built first and each
 * component then writes its own fields into the same PlayerTO. The AllianceMembership setter keeps
 * a subscription to the current membership so that a removal clears it.
 */
using System;

using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using Resource = com.torvinex.wolf.config.Resource;

/// <summary>
/// A profile for a player in the game.</summary>
public class PlayerProfile {
	/// <summary>
	/// Passed to analytics attribution and to the IsFemale check together with the info flag.
	/// </summary>
	public string Clide;
	public readonly PlayerInfo Info;
	public readonly PlayerTroops Troops;
	public readonly PlayerPerks Perks;
	public readonly PlayerFaction Faction;
	public readonly PlayerSquads Squads;
	public IPlayerCombiners Combiners;

	public readonly StoredResources Resources = new StoredResources();

	private com.torvinex.wolf.model.ProfileExtraTO _profileExtraTo;
	private com.torvinex.wolf.model.SnsPreferenceTO _snsPreferenceTo;

	public string[] ClaimedTutorialGiftIds = new string[0];

	private string _name;

	public event Action NameChanged;

	/// <summary>
	/// The getter never returns null. Any real change resets NameId to -1 and raises NameChanged.
	/// </summary>
	public string Name {
		get { return _name ?? string.Empty; }
		set {
			if(_name != value) {
				_name = value;
				NameId = -1;
				if(NameChanged != null) {
					NameChanged();
				}
			}
		}
	}

	public int NameId { get; private set; }

	/// <summary>
	/// A name "Ann" with NameId 7 gives "Ann#7"; after a local rename it reads "Bob#-1" until a
	/// NameId is set again.
	/// </summary>
	public string UniqueName {
		get { return Name + "#" + NameId; }
	}

	public long RegistrationTime;
	public long LastLoginTime;

	public Alliance Alliance {
		get { return AllianceMembership == null ? null : AllianceMembership.Alliance; }
	}

	public bool InAlliance {
		get { return AllianceMembership != null; }
	}

	private readonly List<IPlayerComponent> components = new List<IPlayerComponent> ();
	private AllianceMember allianceMembership;

	public TileWorld World { get; private set; }

	public bool IsFemale {
		get { return ConfigUtils.IsFemale(Info.Flag, Clide); }
	}

	public PlayerProfile() {
		Resources.SoftCappedResources.Add(ResourceType.BucksPurchased);
		// Registration order fixes the order in which components are populated and serialised.
		AddComponent(Info = new PlayerInfo());
		AddComponent(Perks = new PlayerPerks());
		AddComponent(Troops = new PlayerTroops());
		AddComponent(Faction = new PlayerFaction());
		AddComponent(Squads = new PlayerSquads());
		AddComponent(Combiners = new PlayerCombiners());
	}

	protected void AddComponent(IPlayerComponent component) {
		components.Add(component);
		component.SetParent(this);
	}

	/// <summary>
	/// Created on first access, so switch and setting code reading it never sees null.
	/// </summary>
	public com.torvinex.wolf.model.ProfileExtraTO profileExtraTo {
		get {
			if(_profileExtraTo == null) {
				_profileExtraTo = new com.torvinex.wolf.model.ProfileExtraTO();
			}
			return _profileExtraTo;
		}
		set {
			_profileExtraTo = value;
		}
	}
	
	public com.torvinex.wolf.model.SnsPreferenceTO snsPreferenceTO {
		get {
			if(_snsPreferenceTo == null) {
				_snsPreferenceTo = new com.torvinex.wolf.model.SnsPreferenceTO();
			}
			return _snsPreferenceTo;
		}
		set {
			_snsPreferenceTo = value;
		}
	}

	public virtual PlayerTO PopulateToTO() {
		var profileTo = new ProfileTO {
			name = Name,
			clide = Clide
		};
		ArrayUtils.AddToArray(ref profileTo.resources, Resources.CreateTos());

		AllianceTO allianceTo = null;

		if(AllianceMembership != null) {
			allianceTo = AllianceMembership.Alliance.PopulateToTO();

			profileTo.allianceRole = AllianceUtils.GetRoleId(AllianceMembership.Role);
		}

		var player = new PlayerTO() {
			profile = profileTo,
			alliance = allianceTo,
			villageLayout = World.Factory.PopulateLayoutTO(),
			profileExtra = _profileExtraTo
		};

		components.ForEach(c => c.PopulateToTO(player));

		return player;
	}

	public virtual void PopulateFromTO(PlayerTO to, bool loadVillage = true, bool snapshot = false) {
		if(to.profile == null) {
			to.profile = new com.torvinex.wolf.model.ProfileTO();
		}
		var profileTo = to.profile;
		if(profileTo != null) {
			/* profile */
			Name = profileTo.name;
			Clide = profileTo.clide;

			Resources.Set(profileTo.resources);

			// Set after Name because assigning Name resets NameId.
			NameId = profileTo.nameId;
			RegistrationTime = profileTo.registrationTimestamp;
			LastLoginTime = profileTo.lastLoginTimestamp;

			Analytics.AttributeClide(profileTo.clide);
		}

		// Defaulted before the components run, since PlayerInfo reads switches and settings from
		// it.
		if(to.profileExtra == null) {
			to.profileExtra = new com.torvinex.wolf.model.ProfileExtraTO();
		}
		this.profileExtraTo = to.profileExtra;
		// A null value is kept here and replaced by a new object on the next getter access.
		this.snsPreferenceTO = to.snsPreference;
		ClaimedTutorialGiftIds = to.claimedTutorialGiftIds;
		
		components.ForEach(c => c.PopulateFromTO(to));

		/* alliance */
		if(to.alliance != null) {
			var allianceTo = to.alliance;
			// A snapshot builds a standalone alliance instead of one from the session's shared
			// registry.
			var alliance = snapshot
				? new Alliance(allianceTo.id, allianceTo.name, initialisesSync: true)
				: Session.Instance.Alliances.GetOrCreate(allianceTo.id, allianceTo.name);
			var role = AllianceUtils.GetRole(to.profile == null ? null : to.profile.allianceRole);

			alliance.Members.Add(this, role);

			alliance.PopulateFromTO(allianceTo);
		} else {
			// A pending request is only taken when there is no alliance; otherwise the previous
			// value stays.
			MembershipRequest = to.membershipRequest;
		}

		/* layout */
		if(to.villageLayout != null && loadVillage) {
			List<WorldPlayerInfo> players = new List<WorldPlayerInfo>();
			// The village world is built with this profile as its only player, at index 0.
			players.Add(new WorldPlayerInfo(0, this));
			var setup = new CanvasWorldSetup(to.villageLayout, players);
			SetWorld(new TileWorld(setup));
		}

		components.ForEach(c => c.FinishedPopulatingFromTo());
	}

	protected void DisposeComponents() {
		foreach(var component in components) {
			component.Dispose();
		}
	}

	public AllianceMembershipRequestTO MembershipRequest { get; set; }

	public AllianceMember AllianceMembership {
		get {
			return allianceMembership;
		}
		set {
			// Unsubscribes from the old membership and removes it from its alliance unless it was
			// already removed, then subscribes to the new one and raises the change event with the
			// previous value.
			if(allianceMembership != value) {
				var prevMembership = allianceMembership;
				if(allianceMembership != null) {
					allianceMembership.Changed -= HandleMembershipChange;
					if(!allianceMembership.WasRemoved) {
						// If this membership is the one stored in the alliance, remove
						// from alliance. This automatically fires AllianceMembershipChanged.
						allianceMembership.Alliance.Members.Remove(allianceMembership);
					}
				}
				allianceMembership = value;
				if(value != null) {
					allianceMembership.Changed += HandleMembershipChange;
				}
				OnAllianceMembershipChanged(prevMembership);
			}
		}
	}

	public event Action AllianceMembershipChanged;

	protected virtual void OnAllianceMembershipChanged(AllianceMember prevMembership) {
		if(AllianceMembershipChanged != null) {
			AllianceMembershipChanged();
		}
	}

	private void HandleMembershipChange(AllianceMember membership) {
		// Clearing goes through the setter; since WasRemoved is true there, no second removal from
		// the alliance is attempted.
		if(membership.WasRemoved) {
			AllianceMembership = null;
		}
	}

	public virtual void SetWorld(TileWorld world) {
		World = world;
	}

	public EntityOwner EntitiesOwner {
		get {
			return World == null ? null : World.DefensiveOwner;
		}
	}

	public int CastleLevel {
		get {
			// Falls back to 2 while no world has been set.
			return EntitiesOwner != null ? EntitiesOwner.CastleLevel : 2;
		}
	}

	/// <summary>
	/// Does nothing in this class; overrides provide the sending.
	/// </summary>
	public virtual void SendSwitches() {
	}

	public void SendPreviousBattleSetup() {
		comms.UpdatePreviousBattleSetupCommand.CreateAndEnqueue(profileExtraTo.squadSelections);
	}

	public void SendDisabledNotifications() {
		comms.UpdateDisabledNotificationsCommand.CreateAndEnqueue(snsPreferenceTO.disabledNotifications);
	}
	
	public void SendRateGame() {
		comms.UpdateRateGameCommand.CreateAndEnqueue(profileExtraTo.rateGameConfirmedTime, profileExtraTo.rateGameDismissedTime, profileExtraTo.rateGameClientVersion);
	}

	public void SendPushNotificationTimes() {
		comms.UpdatePushNotificationTimesCommand.CreateAndEnqueue(profileExtraTo.pushNotificationConfirmedTime, profileExtraTo.pushNotificationDismissedTime);
	}
}
