using com.torvinex.network.proto;

namespace comms
{
	/// <summary>
	/// Checks the gateway's status on a response header before its payload is read. Status 426
	/// means this client is too old for the server: the upgrade incident opens the game's store
	/// page.
	/// </summary>
	internal static class GatewayResponseValidator
	{
		private const int StatusOk = 200;
		private const int StatusUpgradeRequired = 426;

		public static void Validate(ServerClientMessageHeader header, bool allowErrors)
		{
			if (header.status == StatusOk)
			{
				return;
			}

			if (header.status == StatusUpgradeRequired)
			{
				App.Instance.Errors.Throw(new UpgradeRequiredErrorIncident(App.StoreUrl));
			}
			else if (!allowErrors)
			{
				App.Instance.Errors.Throw(new ErrorIncident(10, Lang.Tran("gateway-response-error", "Gateway response error."), header.status.ToString()));
			}
		}
	}
}
