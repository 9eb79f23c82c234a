using System.Collections.Generic;
using com.torvinex.wolf.config;
using Xunit;

namespace Comms.Tests
{
	/// <summary>
	/// The home HUD's live-ops buttons: the news button opens the news feed on its story, and the
	/// offer button opens the time-limited bundle, whose purchase goes to the store and comes back
	/// unpaid.
	/// </summary>
	[Collection("game")]
	public class HudScreenTests : ScreenTestBase
	{
		[Fact]
		public void TheNewsButtonOpensTheFeedOnItsStory()
		{
			RunUntil(() => Find(CanvasHud.Instance, "News/Button").activeInHierarchy);

			Click(CanvasHud.Instance, "News/Button");

			NewsFeed feed = Current<NewsFeed>();
			Assert.Equal("Welcome, commander", Label(feed, "Frame/Story/Header"));
			Assert.Equal("The first season has begun.", Label(feed, "Frame/Story/Body"));
		}

		[Fact]
		public void TheOfferButtonOpensTheBundleWhosePurchaseComesBackUnpaid()
		{
			Yodo1U3dPayment.SetProducts(new List<Yodo1U3dProductData> {
				new Yodo1U3dProductData { ProductId = "sku-gems-small", Price = "4.99", Currency = "USD", PriceDisplay = "$4.99" }
			});
			Yodo1U3dPayment.requestProductsData();
			int premium = Profile.Resources.Get(ResourceType.DIAMONDS);
			RunUntil(() => Label(CanvasHud.Instance, "Offer/Button/Headline") == "Gem pouch offer");

			Click(CanvasHud.Instance, "Offer/Button");

			TimeLimitedBundleDialog dialog = Current<TimeLimitedBundleDialog>();
			Assert.Equal("Gem pouch offer", Label(dialog, "Frame/Title"));
			Assert.Equal("Gems for less, while it lasts", Label(dialog, "Frame/Description"));
			Assert.Equal("$4.99", Label(dialog, "Frame/Buy/Label"));
			Assert.Single(dialog.GetComponentsInChildren<BundleItem>());

			// The game drops a purchase started within two seconds of the last one as a double tap,
			// and another test's purchase may have been the last one.
			System.Threading.Thread.Sleep(2000);
			Click(dialog, "Frame/Buy");
			Assert.Equal("offer-gems-small", Sent(r => r.startPurchase).timeLimitedBundleId);
			RunUntil(() => log.Exists(l => l.Contains("OnPurchaseFailedEvent")));

			Assert.Contains(log, l => l.Contains("Yodo1 pay sku-gems-small: unpaid"));
			Assert.Null(WolfIAP.transitionLock);
			Assert.Equal(premium, Profile.Resources.Get(ResourceType.DIAMONDS));
			Current<BasicDialog>();
			Assert.False(dialog.IsClosed);
			Yodo1U3dPayment.SetProducts(null);
		}
	}
}
