/*
 * Hands the alliance creator role from one member to another. CreateAndEnqueue stores both members
 * and queues the command. Execute puts the new holder's Clide in the abdicate request and swaps
 * both members' roles locally before any reply arrives. HandleResponse records an analytics event
 * when the status is OK, and otherwise shows a not-allowed dialog.
 */
using com.torvinex.wolf.commands;
using System.Collections.Generic;

namespace comms
{
	public class AbdicateAllianceRoleCommand : WolfServiceCommand
	{
		private AllianceMember newKing;
		private AllianceMember oldKing;

		public static void CreateAndEnqueue(AllianceMember kingNew, AllianceMember kingOld)
		{
			AbdicateAllianceRoleCommand command = new AbdicateAllianceRoleCommand()
			{
				newKing = kingNew,
				oldKing = kingOld,
			};
			Session.Instance.Network.Enqueue(command);
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.abdicate = new ReqAbdicate();
			req.abdicate.newKingClide = newKing.Clide;

			// Roles change and listeners are notified while the request is built; a non-OK
			// response only shows the dialog and leaves these local roles as set here.
			newKing.Role = AllianceUtils.GetCreatorRole();
			newKing.OnChanged();

			oldKing.Role = AllianceUtils.GetDefaultRole();
			oldKing.OnChanged();
		}

        internal override void HandleResponse(WolfServiceResp resp)
        {
	        if (resp.abdicate != null)
	        {
		        if (resp.abdicate.status == AbdicateStatus.OK)
		        {
			        Analytics.TrackEvent("alliance.role.update", new Dictionary<string, string>(){
					                {"target_clide", newKing.Clide },
					                {"target_new_role", AllianceUtils.GetCreatorRole().id},
				                });
		        }
		        else
		        {
			        BasicDialog.Show( new BasicDialog.DialogData( "title-headline-2" )
			        {
				        Title = Lang.Tran( "alliance-changerole-notallowed-title", "Role Change" ),
				        Headline = Lang.Tran( "alliance-changerole-notallowed-healine", "Sorry!" ),
				        Body = Lang.Tran( "alliance-changerole-notallowed", "You are not allowed to make this change." )
			        } );
		        }
	        }

            // Base handling runs for every response, including one with no abdicate payload.
            base.HandleResponse(resp);
	      
		}
	}
}
