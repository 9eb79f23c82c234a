/*
 * Sends moved building positions to the server. The factory copies the list into a new
 * ReqEditVillage and queues the command, and Execute only attaches that prebuilt request.
 */
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

namespace comms
{
    public class EditVillageCommand : WolfServiceCommand
    {
        private ReqEditVillage editVillageRequest;

        public static void CreateAndEnqueue(List<MoveBuildingTO> moveBuildings)
        {
            var command = new EditVillageCommand();
            command.editVillageRequest = new ReqEditVillage();
            // The list's entries are appended to the request's moveBuildings array.
            ArrayUtils.AddToArray(ref command.editVillageRequest.moveBuildings, moveBuildings);

            Session.Instance.Network.Enqueue(command);
        }

        protected override void Execute(WolfServiceReq req)
        {
            req.editVillage = editVillageRequest;
        }
    }
}
