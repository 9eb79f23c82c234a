/*
 * Service command whose Execute override leaves the request untouched.
 */
using com.torvinex.wolf.commands;

namespace comms
{
	class ClaimChestCommand : WolfServiceCommand
	{
		public ClaimChestCommand()
		{
		}

		protected override void Execute(WolfServiceReq req)
		{
		}
	}
}
