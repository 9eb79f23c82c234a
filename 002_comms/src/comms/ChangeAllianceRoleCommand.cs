/*
 * Changes an alliance member's role with the local change applied up front. Execute records the
 * member's current role, builds the request with the new role's id and updates the member only if
 * the role differs. HandleResponse tracks analytics on success. On refusal or any other status it
 * shows a dialog and reloads the member list. Base handling always runs last.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using System.Collections.Generic;

namespace comms
{
	public class ChangeAllianceRoleCommand : WolfServiceCommand
	{
		private AllianceMember member;
		private AllianceRole newRole;
		private AllianceRole oldRole;

		public ChangeAllianceRoleCommand()
		{
		}

		public static void CreateAndEnqueue(AllianceMember member, AllianceRole newRole)
		{
			var comm = new ChangeAllianceRoleCommand { member = member, newRole = newRole };
			UnityEngine.Debug.Log("Change role of "+member.Name+" ("+member.Clide+") to "+newRole);
			Session.Instance.Network.Enqueue(comm);
		}

		protected override void Execute(WolfServiceReq req)
		{
			// Captured at Execute time, before the local change, so analytics reports the role the
			// member held when the request was built.
			oldRole = member.Role;

			req.changeRole = new ReqChangeRole
			{
				clide = member.Clide,
				newRole = AllianceUtils.GetRoleId(newRole),
			};

			// OnChanged fires only when the role actually differs.
			if (member.Role != newRole)
			{
				member.Role = newRole;
				member.OnChanged();
			}
		}

		internal override void HandleResponse(WolfServiceResp resp)
		{
			if (resp.changeRole != null)
			{
				if (resp.changeRole.status == RespChangeRole.ChangeRoleStatus.SUCCESS)
				{
					var analyticsParameters = new Dictionary<string, string>();
					analyticsParameters.Add("target_clide", member.Clide);
					// Role ids are added only for roles that are non-null.
					if(oldRole != null) analyticsParameters.Add("target_old_role", oldRole.id);
					if(newRole != null) analyticsParameters.Add("target_new_role", newRole.id);					
					Analytics.TrackEvent("alliance.role.update", analyticsParameters);
				}
				else if (resp.changeRole.status == RespChangeRole.ChangeRoleStatus.NOT_ALLOWED)
				{
					BasicDialog.Show(new BasicDialog.DialogData("title-headline-2")
					{
						Title = Lang.Tran("alliance-changerole-notallowed-title", "Role Change"),
						Headline = Lang.Tran("alliance-changerole-notallowed-healine", "Sorry!"),
						Body = Lang.Tran("alliance-changerole-notallowed", "You are not allowed to make this change."),
					});

					// reload ally 
					Session.Instance.Profile.Alliance.Members.Load(null, null, -1);
				}
				else
				{
					BasicDialog.Show(new BasicDialog.DialogData("title-headline-2")
					{
						Title = Lang.Tran("alliance-changerole-fail-title", "Role Change"),
						Headline = Lang.Tran("alliance-changerole-fail-headline", "Sorry!"),
						Body = Lang.Tran("alliance-changerole-fail", "There was an error changing player role. Perhaps another alliance member already promoted or demoted this member."),
					});

					// reload ally 
					Session.Instance.Profile.Alliance.Members.Load(null, null, -1);
				}
			}
			// Runs whether or not a changeRole response was present.
			base.HandleResponse(resp);
		}
	}
}
