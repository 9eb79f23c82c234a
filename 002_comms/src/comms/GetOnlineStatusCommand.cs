/*
 * Fetches the online status of alliance members as a direct RPC and stores it on the alliance.
 * Request executes the command with response and offline callbacks. The request carries no
 * alliance id; the alliance is only where HandleResponse puts the returned statuses before passing
 * the reply on. HandleMocked builds 30 fake statuses and routes them through HandleResponse.
 */
using com.torvinex.wolf.commands;

namespace comms
{
    /// <summary>
    /// Ask for the online status of alliance members.
    /// </summary>
    public class GetOnlineStatusCommand : WolfServiceCommand
    {
        /////////////////////////////////////////////////////////////////////
        public GetOnlineStatusCommand()
        {
        }

        /////////////////////////////////////////////////////////////////////
        public Alliance alliance { get; private set; }

        /////////////////////////////////////////////////////////////////////
        internal override bool isRPC
        {
            get { return true; }
        }

        /////////////////////////////////////////////////////////////////////
        public static void Request( Alliance alliance,
                                    System.Action<WolfServiceResp> onResponse,
                                    System.Action onOffline )
        {
            GetOnlineStatusCommand command = new GetOnlineStatusCommand();
            command.alliance = alliance;
            // Runs directly with the callbacks rather than going on the network queue.
            command.Execute( onResponse, onOffline );
        }

        /////////////////////////////////////////////////////////////////////
        protected override void Execute( WolfServiceReq req )
        {
            req.onlineStatus = new ReqOnlineStatus();
        }

        /////////////////////////////////////////////////////////////////////
        internal override void HandleResponse( WolfServiceResp resp )
        {
            // A reply without the status payload leaves the members unchanged.
            if ( resp.onlineStatus != null )
            {
                alliance.Members.PopulateOnlineStatus(resp.onlineStatus.onlineStatus);
            }

            base.HandleResponse( resp );
        }

        /////////////////////////////////////////////////////////////////////
        internal override void HandleMocked()
        {
            WolfServiceResp resp = new WolfServiceResp();
            resp.onlineStatus = new RespOnlineStatus();

            for ( int i = 0; i < 30; ++i )
            {
                PlayerOnlineTO member = new PlayerOnlineTO();
                member.clide = "" + i;
                // Timestamps step back 30000 per entry from the current server time, so entry 2 is
                // 60000 earlier. The clide values "0" to "29" match those of the mocked member
                // list.
                member.timestamp = ServerTime.Instance.GetCurrentTimeLong() - (i * 30000);

                ArrayUtils.AddToArray( ref resp.onlineStatus.onlineStatus, member );
            }

            HandleResponse( resp );
        }
    }
}
