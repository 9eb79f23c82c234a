/*
 * Fetches the members of an alliance as a direct RPC and stores them on that alliance. Request
 * builds the command and calls Execute with response and offline callbacks instead of queuing it.
 * Execute fills in the alliance id, and HandleResponse copies any returned members into the
 * alliance before passing the reply on. HandleMocked builds a fake reply and sends it through
 * HandleResponse, so mocked and real replies take the same path.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

namespace comms
{
    /// <summary>
    /// Ask for alliance members.
    /// </summary>
    public class GetAllianceMembersCommand : WolfServiceCommand
    {
        /////////////////////////////////////////////////////////////////////
        public GetAllianceMembersCommand()
        {
        }

        /////////////////////////////////////////////////////////////////////
        public Alliance alliance { get; private set; }

        /////////////////////////////////////////////////////////////////////
        internal override bool isRPC
        {
            get { return true; }
        }

        /// <summary>
        ///     Request the members of an alliance.
        /// </summary>
        public static void Request( Alliance alliance,
                                    System.Action<WolfServiceResp> onResponse,
                                    System.Action onOffline )
        {
            GetAllianceMembersCommand command = new GetAllianceMembersCommand();
            command.alliance = alliance;
            // Outcome reaches the callbacks; nothing is put on the network queue here.
            command.Execute( onResponse, onOffline );
        }

        /////////////////////////////////////////////////////////////////////
        protected override void Execute( WolfServiceReq req )
        {
            req.getAllianceMembers = new ReqGetAllianceMembers()
            {
                allianceId = alliance.Id
            };
        }

        /////////////////////////////////////////////////////////////////////
        internal override void HandleResponse( WolfServiceResp resp )
        {
            // A reply without the members payload leaves the alliance's member list untouched but
            // still reaches the base handler.
            if ( resp.getAllianceMembers != null )
            {
                alliance.Members.PopulateFromTO(resp.getAllianceMembers.members);
            }

            base.HandleResponse( resp );
        }

        /////////////////////////////////////////////////////////////////////
        internal override void HandleMocked()
        {
            WolfServiceResp resp = new WolfServiceResp();
            resp.getAllianceMembers = new RespGetAllianceMembers();

            {
                // The first mocked entry is built from the player's own membership, so the current
                // user appears in the list.
                UserProfile profile = Session.Instance.Profile;
                AllianceMember member = profile.AllianceMembership;

                ArrayUtils.AddToArray( ref resp.getAllianceMembers.members, new AllianceMemberTO()
                {
                    clide = member.Clide,
                    role = AllianceUtils.GetRoleId(member.Role),
                    name = member.Name
                } );
            }

            // Thirty generated members follow, with clide "0" to "29", honor 10 to 39 and the
            // default role.
            for ( int i = 0; i < 30; ++i )
            {
                AllianceMemberTO member = new AllianceMemberTO();
                member.clide = "" + i;
                member.name = NameGen.MakeName();
                member.flag = ConfigUtils.RandomPersonalFlag(i);
                member.honor = i + 10;
                member.role = AllianceUtils.GetDefaultRole().id;

                ArrayUtils.AddToArray( ref resp.getAllianceMembers.members, member );
            }

            // The mocked reply goes through HandleResponse, so members are filled in just as for a
            // real reply.
            HandleResponse( resp );
        }
    }
}
