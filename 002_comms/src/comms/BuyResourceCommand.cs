/*
 * Exchanges one resource for another. Enqueued commands apply the spend and gain to the local
 * profile during Execute and put the same pair into the request. A purchase event is tracked with
 * the quantities, using the item id when given and the purchased type otherwise. A transaction id
 * is attached only when supplied.
 */
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace comms
{
	class BuyResourceCommand : WolfServiceCommand
	{
		private Resource purchaseResource;
		private Resource spendResource;

		private string transactionTrackingId;
		private string transactionItemId;

		public BuyResourceCommand()
		{
		}

		public static void CreateAndEnqueue(Resource purchaseResource, Resource spendResource, string transactionTrackingId = null, string itemId = null)
		{
			var network = Session.Instance.Network;
			var command = new BuyResourceCommand();
			command.purchaseResource = purchaseResource;
			command.spendResource = spendResource;
			command.transactionTrackingId = transactionTrackingId;
			command.transactionItemId = itemId;

			network.Enqueue(command);
		}

		protected override void Execute(WolfServiceReq req)
		{
			UserProfile myProfile = Session.Instance.Profile;

			if (myProfile != null)
			{
				var request = new ReqBuyResource
				{
					purchaseResource = this.purchaseResource,
					spendResource = this.spendResource,
				};

				// Balances change locally when the request is built, not when a response arrives.
				myProfile.Resources.Spend(request.spendResource.type, request.spendResource.amount);
				myProfile.Resources.Add(request.purchaseResource.type, request.purchaseResource.amount);
				req.buyResource = request;

				var analyticsParameters = new Dictionary<string, string>
				{
					{"ig_item", !string.IsNullOrEmpty(this.transactionItemId) ? this.transactionItemId : this.purchaseResource.type.ToString()},
					{"ig_item_currency_type", purchaseResource.type + ""},
					{"ig_item_quantity", purchaseResource.amount + ""},
					{"ig_currency_type_spend", spendResource.type + ""},
					{"ig_currency_quantity_spend", spendResource.amount + ""},
					{"ig_item_group", "resource"},
				};
				if (!string.IsNullOrEmpty(this.transactionTrackingId))
				{
					// The transaction id is added only when non-empty, so the event omits the key
					// otherwise.
					analyticsParameters["transaction_id"] = this.transactionTrackingId;
				}

				Analytics.TrackEvent("ig.buy", analyticsParameters);
			}
			else
			{
				// With no profile, no buyResource request is set and no analytics event is sent.
				Logger.WarnCh("comms", "Executed BuyResourceCommand but owner's profile is null.");
			}
		}
	}
}
