using System;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;

namespace comms
{
	/// <summary>
	/// Tells the server a store purchase of the bundle begins (a time-limited offer's bundle names
	/// the offer too), before the store's payment opens; the purchase goes on only once the server
	/// has answered.
	/// </summary>
	public class StartPurchaseCommand : WolfServiceCommand
	{
		private InAppPurchaseBundle bundle;
		private TimeLimitedBundle timeLimitedBundle;

		internal override bool isRPC
		{
			get { return true; }
		}

		public static void Request(InAppPurchaseBundle bundle, TimeLimitedBundle timeLimitedBundle, Action<WolfServiceResp> onResponse, Action onOffline)
		{
			StartPurchaseCommand command = new StartPurchaseCommand();
			command.bundle = bundle;
			command.timeLimitedBundle = timeLimitedBundle;
			command.Execute(onResponse, onOffline);
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.startPurchase = new ReqStartPurchase
			{
				bundleId = bundle == null ? string.Empty : bundle.id,
				timeLimitedBundleId = timeLimitedBundle == null ? string.Empty : timeLimitedBundle.id,
				skuId = bundle == null ? string.Empty : bundle.sku_id
			};
		}
	}
}
