using System;
using System.Collections;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using UnityEngine;

namespace comms {
	/// <summary>
	/// Asks the server for another player's village by clide and opens it as a read-only visit
	/// world.
	/// </summary>
	public class GetPlayerCommand : WolfServiceCommand {
		public string clide;
		public bool canHaveUpgradingState;

		//when a non-null exitOverride is given, clicking the x button or otherwise exiting a visit world will
		//trigger the onExit action given
		private Action ExitOverride;
		protected override void Execute(WolfServiceReq req) {
			req.visitPlayer = new ReqVisitPlayer{ clide = clide };
		}

		/// <summary>
		/// Runs on the session object so the coroutine outlives any screen that started it; the
		/// returned Coroutine lets callers wait for the visit to open.
		/// </summary>
		public static Coroutine StartVisitCoroutine( string clide, Action exitOverride = null, bool canHaveUpgradingState = true ) {
			var cmd = new GetPlayerCommand{ clide = clide, ExitOverride = exitOverride, canHaveUpgradingState = canHaveUpgradingState };
			return Session.Instance.StartCoroutine( cmd.GetAndVisitCoroutine() );
		}

		protected IEnumerator GetAndVisitCoroutine() {
			if ( SideBar.Current != null ) {
				SideBar.Current.Close();
			}
			var result = new WolfServiceResult();
			// The request runs as its own coroutine, and this loop only polls result.Finished, so
			// the transition stays up for the whole round trip.
			Session.Instance.StartCoroutine(Execute(result));
			var transition = Transition.Show(TransitionType.Default);
			while ( !result.Finished ) {
				yield return null;
			}
			// Offline and failed requests can leave Response null, so the null check avoids a
			// throw before the branches below.
			var response = result.Response == null ? null : result.Response.visitPlayer;
			if (result.Offline) {
				//if we're in offline mode, but mocked comms are enabled, load in a visit world of the current player
				if (DeviceSettings.MockedComms) {
					var profile = UserProfile.Current;
					var setup = new VisitWorldSetup(profile.World.Setup.Layout, profile);
					setup.ExitOverride = ExitOverride;
					setup.CanHaveUpgradingState = canHaveUpgradingState;
					Session.Instance.Scenes.GoToWorldSetup(setup, null, null);
				} else {
					OfflineUtils.ShowOfflineDialog();
				}
			} else if (response != null && response.player != null){
				var profile = new PlayerProfile();
				// The visited player is built into a fresh PlayerProfile, leaving the signed-in
				// profile untouched.
				profile.PopulateFromTO(response.player, false, true);
				var setup = new VisitWorldSetup(response.player.villageLayout, profile);
				setup.ExitOverride = ExitOverride;
				setup.CanHaveUpgradingState = canHaveUpgradingState;
				Session.Instance.Scenes.GoToWorldSetup( setup, null, null );
			}
			// Reached on every branch, including the offline dialog, so the loading transition is
			// always dismissed.
			transition.Release();
		}
	}
}
