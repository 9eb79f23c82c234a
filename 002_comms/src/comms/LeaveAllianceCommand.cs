/*
 * Takes the player out of their alliance. The departure coroutine stops at once if there is no
 * membership. A player in any role other than creator is queued directly; a creator with other
 * members must first choose a successor. Execute clears alliance chats, saves the alliance id,
 * name and flag, and then clears the local membership. On an Ok response, HandleResponse shows a
 * leave dialog unless the departure came from a kick, and logs an analytics event.
 */
using System.Collections;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace comms {
	public class LeaveAllianceCommand : WolfServiceCommand {
		private string allianceId;
		private string allianceName;
		private string successorKing;
		private AllianceFlag allianceFlag;
		private bool isFromKick;

		public static UnityEngine.Coroutine StartDepartureSequence(bool isFromKick = false) {
			var cmd = new LeaveAllianceCommand{isFromKick = isFromKick};
			return Session.Instance.StartCoroutine( cmd.DepartureSequence() );
		}

		private IEnumerator DepartureSequence() {
			var profile = UserProfile.Current;
			if (profile.AllianceMembership == null) {
				yield break;
			}

			var role = profile.AllianceMembership.Role;
			if (role == AllianceUtils.GetCreatorRole()) {
				var members = profile.AllianceMembership.Members;
				// The member list is loaded on demand behind a quick-load transition. The success
				// and failure callbacks both end the wait, so the sequence carries on with
				// whatever members are present.
				if (!members.Loaded) {
					var transition = Transition.Show(TransitionType.QuickLoad);
					var loaded = false;
					members.Load(() => loaded = true, () => loaded = true, -1);
					while (!loaded) yield return null;
					transition.Release();
				}
				
				// The creator is excluded from the list. A creator who is the only member is
				// queued without a successor.
				var otherMembers = members.AllMembers.FindAll(m => m.Clide != profile.Clide);

				if( otherMembers.Count > 0 ) {
					//make dialog before opening...
					var warningDialog = BasicDialog.Show(new BasicDialog.DialogData ("title-headline-2") {
						Title = Lang.Tran ("alliance-kingleave-title", "Abdicate Crown"),
						Headline = Lang.Tran ("alliance-kingleave-headline", "Are you sure?"),
						Body = Lang.Tran ("alliance-kingleave-desc", null)
					});
					
					// The sequence waits until the warning dialog closes and then continues,
					// however it was closed.
					while( !warningDialog.IsClosed ) {
						yield return null;
					}

					bool hadPrefab = false;
					var memberSelectAsset = Config.Shared.uiConfig.roleMemberSelectList;
					if (memberSelectAsset != null) {
						var prefab = ResourceLoader.Instance.Load(memberSelectAsset) as UnityEngine.GameObject;
						if (prefab != null) {
							var memberDialog = RoleMemberSelectDialog.Show(prefab);
							if (memberDialog != null) {
								hadPrefab = true;
								// The command is queued only from the selection callback. Closing
								// the dialog without picking anyone leaves nothing queued.
								memberDialog.SetMembersLeaderboard(role, otherMembers, leaderboardItem => {
									memberDialog.Close();
									var otherMember = leaderboardItem.allianceMember;
									successorKing = otherMember.Clide;
									Session.Instance.Network.Enqueue(this);
								});

								while (!memberDialog.IsClosed)
									yield return null;
							}
						}
					}

					// If the selection dialog could not be loaded or shown, a failure message
					// appears and nothing is queued.
					if(!hadPrefab) {
                       BasicDialog.Show( Lang.Tran( "alliance-kingleave-fail", "You can not vacate your role at this time" ) );
					}
				} else {
					Session.Instance.Network.Enqueue (this);
				}
			}
			else {
				Session.Instance.Network.Enqueue (this);
			}
		}

		protected override void Execute(WolfServiceReq req) {
			Session.Instance.Chat.ClearAllianceChats();
			// The alliance details are saved here because the membership is cleared below, and
			// HandleResponse still needs the name and flag afterwards. If there is no alliance,
			// these fields stay at their defaults.
			if (Session.Instance.MyAlliance != null) {
				allianceId = Session.Instance.MyAlliance.Id;
				allianceName = Session.Instance.MyAlliance.Name;
				allianceFlag = Session.Instance.MyAlliance.Info.Flag;
			}
			
			req.leaveAlliance = new ReqLeaveAlliance{allianceId = allianceId};
			// newKing is sent only when a successor was chosen in the dialog.
			if (!string.IsNullOrEmpty(successorKing)) {
				req.leaveAlliance.newKing = successorKing;
			}
			if (Session.Instance.Profile != null) {
				Session.Instance.Profile.AllianceMembership = null;
			}
		}

		internal override void HandleResponse(WolfServiceResp resp) {
			base.HandleResponse(resp);
			
			//don't show the AllianceRoleChange if simply kicked out of the alliance
			if( resp.status == WolfServiceResp.Status.Ok ) {
				if( !isFromKick ) {
					Session.Instance.Queues.QueueCanvas( (hud) => { 
						AllianceRoleChangeDialog.ShowLeave( allianceName, allianceFlag ); 
					});
				}

				// The event name depends on whether the departure came from a kick.
				var eventName = isFromKick ? "alliance.kicked" : "alliance.leave";
				var attrs = new System.Collections.Generic.Dictionary<string, string>();
				attrs.Add( "alliance_id", allianceId );
				attrs.Add( "alliance_name", allianceName );
				Analytics.TrackEvent( eventName, attrs );
            }
		}

	}
}
