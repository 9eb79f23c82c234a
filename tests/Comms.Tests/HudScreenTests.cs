using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using Xunit;

namespace Comms.Tests
{
	/// <summary>
	/// The home HUD's live-ops: the news popup shows once, the news button opens the news feed on its
	/// story, the offer button opens the time-limited bundle, whose purchase goes to the store (at
	/// the price the store gives) and comes back unpaid, and the starter offer's timeline shows its
	/// bundle full screen once it runs.
	/// </summary>
	[Collection("game")]
	public class HudScreenTests : ScreenTestBase
	{
		protected override bool ShowsNewsPopup
		{
			get { return true; }
		}

		[Fact]
		public void ThePopupStoryShowsOnceOnTheHomeWorld()
		{
			NewsFeed popup = Current<NewsFeed>();
			Assert.Equal("Crystal week", Label(popup, "Frame/Story/Header"));
			Assert.False(EnvironmentPrefs.HasKey("SeenStory-crystal-week"));

			Click(popup, "Frame/Close");

			RunUntil(() => EnvironmentPrefs.HasKey("SeenStory-crystal-week"));
			Assert.Null(RootUI.Instance.GetCurrentDialog());
		}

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
		}

		[Fact]
		public void AnHourAfterSigningUpTheStarterOfferRunsAndShowsFullScreen()
		{
			long hour = 3600 * 1000L;
			ServerTime.Instance.serverTimeMsOffset += hour;
			try
			{
				Click(CanvasHud.Instance, "Hub");

				RunUntil(() => RootUI.Instance.GetCurrentDialog() is FullscreenBundleDialog);
				FullscreenBundleDialog offer = Current<FullscreenBundleDialog>();
				Assert.Equal("Gem chest", Label(offer, "Frame/BundleName"));
				Assert.Equal("$19.99", Label(offer, "Frame/Buy/Label"));
				Assert.True(Find(offer, "Frame/Countdown").activeSelf);
				TimelineStatusTO status = Sent(r => r.setInAppPurchaseTimelines).statuses.Single();
				Assert.Equal("starter-offer-step", status.timelineStepId);
				Assert.Equal(TimelineStatusTO.Status.InProgress, status.status);
			}
			finally
			{
				ServerTime.Instance.serverTimeMsOffset -= hour;
			}
		}

		[Fact]
		public void TheStarterOfferStaysEndedOnceItsHourIsUp()
		{
			long hour = 3600 * 1000L;
			UserTimeline starter = Profile.Timelines.GetTimelineById("starter-timeline");
			try
			{
				// Started, ended, then looked at again.
				for (int i = 0; i < 3; i++)
				{
					ServerTime.Instance.serverTimeMsOffset += hour;
					Profile.Timelines.Update();
				}

				Assert.Equal(TimelineStatusTO.Status.Claimed, starter.StepStatus);
				Assert.Null(starter.StepTemplate);
			}
			finally
			{
				ServerTime.Instance.serverTimeMsOffset -= 3 * hour;
			}
		}
	}
}
