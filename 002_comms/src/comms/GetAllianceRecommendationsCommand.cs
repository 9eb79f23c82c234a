/*
 * Requests alliance recommendations with an empty request body; the mocked reply is an empty
 * recommendations payload passed to the normal response handling.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

namespace comms
{
    /// <summary>
    ///     Get Alliance Recommendations
    /// </summary>
    internal class GetAllianceRecommendationsCommand : WolfServiceCommand
    {
        /////////////////////////////////////////////////////////////////////
        public GetAllianceRecommendationsCommand()
        {
        }

        /////////////////////////////////////////////////////////////////////
        protected override void Execute( WolfServiceReq req )
        {
            // The request carries no parameters.
            req.getAllianceRecommendations = new ReqGetAllianceRecommendations();
        }
        internal override void HandleMocked()
        {
            WolfServiceResp resp = new WolfServiceResp();
            resp.getAllianceRecommendations = new RespGetAllianceRecommendations();

            // HandleResponse is not overridden here, so the base handler processes the mocked
            // reply.
            HandleResponse(resp);
        }
    }
}
