/*
 * Requests chat by attaching an empty chat request to the outgoing message.
 */
using com.torvinex.wolf.commands;

namespace comms
{
    internal class GetChatCommand : WolfServiceCommand
    {
        /////////////////////////////////////////////////////////////////////
        public GetChatCommand()
        {

        }

        /////////////////////////////////////////////////////////////////////
        protected override void Execute( WolfServiceReq req )
        {
            ReqGetChat cmdReq = new ReqGetChat();
            req.getChat = cmdReq;
        }
    }
}
