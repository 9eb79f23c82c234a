using System.Linq;
using com.torvinex.wolf.commands;
using Xunit;

namespace Comms.Tests
{
	/// <summary>
	/// The contests opened from the hub menu.
	/// </summary>
	[Collection("game")]
	public class ContestScreenTests : ScreenTestBase
	{
		[Fact]
		public void TheHubsPersonalTournamentStartsTheTournamentAndThenShowsItRunning()
		{
			Click(CanvasHud.Instance, "Hub");
			HubDialog hub = Current<HubDialog>();
			Click(hub, "Frame/Buttons/PersonalTournament");
			BasicDialog offer = Current<BasicDialog>();
			Assert.Equal(Lang.Tran("contest-perstour-available"), Label(offer, "Frame/Body"));
			Click(offer.GetComponentsInChildren<ButtonSymbol>().First(b => b.InternalLabels[0].text == Lang.Tran("contest-start")).gameObject);

			ReqStartContest sent = Sent(r => r.startPersonalTournament);
			Assert.Equal("personal-tournament", sent.contestId);
			RunUntil(() => Profile.Contests.PersonalTournament is PersonalTournamentInProgress);

			Click(Current<HubDialog>(), "Frame/Buttons/PersonalTournament");
			BasicDialog running = Current<BasicDialog>();
			Assert.Equal(Lang.Tran("contest-perstour"), Label(running, "Frame/Title"));
			Assert.Equal(Lang.Tran("contest-perstour-inprogress"), Label(running, "Frame/Body"));
		}
	}
}
