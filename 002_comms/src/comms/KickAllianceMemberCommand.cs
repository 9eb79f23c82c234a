/*
 * Removes a member from the player's alliance. KickWithConfirmation asks for an optional comment
 * and queues the command only when the dialog is submitted, reporting true or false to the
 * optional callback. Execute sends the member's clide and the comment and removes the member from
 * its local member list at once. A response whose kick status is not Succeeded raises an error and
 * skips the base handling; mocked mode adds a live notification describing the kick.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using UnityEngine;

namespace comms {

	public class KickAllianceMemberCommand : WolfServiceCommand {
		private AllianceMember member;
		private string comment;

		public static void KickWithConfirmation( AllianceMember member, Action<bool> finished = null ) {
			var title = Lang.Tran( "alliance-kick-confirm", "playerName", member.Name, "Kick [playerName]");
			var dialog = MessageEntryDialog.Show( string.Empty, title, Lang.Tran( "alliance-kick-cta", "Kick"), obj => {
				if (obj.Submitted) {
					CreateAndEnqueue( member, obj.InputValue );
					if (finished != null) {
						finished(true);
					}
				} else if (finished != null) {
					finished(false);
				}
			});
			// The settings are applied only if the dialog was created. MinLength 0 lets the
			// comment be left empty.
			if (dialog) {
				dialog.MinLength = 0;
				dialog.MaxLength = (int)Config.Globals.maxKickMemberCommentLength;
			}
		}

		public static void CreateAndEnqueue( AllianceMember memberToKick, string comment = null ) {
			var cmd = new KickAllianceMemberCommand{member = memberToKick, comment = comment};
			Debug.Log( "KickAllianceMemberCommand " + memberToKick.Name + " => " + comment );
			Session.Instance.Network.Enqueue( cmd );
		}

		protected override void Execute(WolfServiceReq req) {
			req.kickMember = new ReqKickMember {
				clide = member.Clide,
				comment = comment
			};

			// The member is removed locally while the request is built, before any response
			// arrives.
			member.Members.Remove( member );
		}

		internal override void HandleMocked()
		{
			base.HandleMocked();

			UserProfile user = Session.Instance.Profile;
			Alliance alliance = Session.Instance.Profile.Alliance;

			// The mocked notification uses the membership type with a Denied status and carries
			// both the acting player's and the kicked member's names and roles. The id comes from
			// the current UTC ticks.
			NotificationTO notif = new NotificationTO{
				id = DateTime.UtcNow.Ticks.ToString(),
				type = NotificationType.ALLIANCE_MEMBERSHIP_APPROVED,
				membership = new AllianceMembershipRequestTO{
					status = AllianceMembershipRequestTO.AllianceMembershipStatus.Denied,
					allianceId = alliance.Id,
					allianceName = alliance.Name,
					alliancePlayerName = user.Name,
					alliancePlayerRole = AllianceUtils.GetRoleId( user.AllianceMembership.Role ),
					playerName = member.Name,
					clide = member.Clide,
					role = AllianceUtils.GetRoleId( member.Role ),
					comment = comment
				}
			};

			Session.Instance.Notifications.Add( notif, NotificationPeriod.Live);
		}

		internal override void HandleResponse(WolfServiceResp resp) {
			// A response with no kickMember section goes straight to base handling. A success logs
			// an analytics event with the target's clide first.
			if (resp.kickMember != null) {
				if (resp.kickMember.status == RespKickMember.KickStatus.Succeeded) {
					var attributes = new Dictionary<string, string>();
					attributes[ "target_clide" ] = member.Clide;
					Analytics.TrackEvent( "alliance.kick", attributes );

				} else {
					App.Instance.Errors.Throw( new ErrorIncident(23, null, "Error kicking " + member.Name));
					return;
				}
			}
			base.HandleResponse(resp);
		}
	}
}
