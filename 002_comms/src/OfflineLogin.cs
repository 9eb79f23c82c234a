/*
 * Starts play offline: destroys any existing session, initialises the app, then either opens a
 * debug battle built from the player's own profile or starts mocked play, as BattleSelf selects.
 */
using UnityEngine;
using com.torvinex.wolf.model;

public class OfflineLogin : MonoBehaviour {
    public bool BattleSelf = false;

	void Start () {
		if (Session.Exists)
			Session.Instance.Destroy();

		App.EnsureInit();

		if (BattleSelf)
		{
			var profile = Session.Instance.InitUserProfile();

			var battleWorldSetup = comms.AttackPlayerCommand.CreateDebugBattleSetup(profile, true);
			battleWorldSetup.PopulateRewardsForBattleZone();
			battleWorldSetup.BattleIntro = false;
			
			Session.Instance.Scenes.GoToWorldSetup(battleWorldSetup);
		}
		else
		{
			Session.Instance.StartPlayingMocked();
		}
	}
}
