/*
 * Drives the hub menu through its buttons, as a player would, using the ScreenTestBase helpers as
 * they are used here: Click on a child path, Current<T> for the dialog on top, Label for a label's
 * text, and Sent to pick out a request the client sent. Each test opens the hub from the HUD and
 * follows one screen to its end. It then checks what the screen shows and what went out, which is
 * either a server request or a URL opened in the log. Expected texts come from Lang.Tran, so the
 * tests follow the loaded language config rather than fixed strings.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace Comms.Tests
{
	/// <summary>
	/// The hub menu's screens (contact us, inventory, the personal tournament, elite mode, and the
	/// settings' gift code and push notification dialogs), each opened from its button on the hub
	/// and doing its job.
	/// </summary>
	[Collection("game")]
	public class HubScreenTests : ScreenTestBase
	{
		[Fact]
		public void ContactUsShowsACategorysFaqAndSendsTheMessageWrittenThere()
		{
			Click(CanvasHud.Instance, "Hub");
			Click(Current<HubDialog>(), "Frame/Buttons/ContactUs");
			ContactUsDialog help = Current<ContactUsDialog>();
			ContactUsItem[] categories = help.GetComponentsInChildren<ContactUsItem>();
			// Two FAQ categories are expected, and the battles one is found by its translated
			// title, so the order of the items does not matter.
			Assert.Equal(2, categories.Length);
			ContactUsItem battles = categories.Single(c => Label(c, "Title") == Lang.Tran("faq-battles-title"));

			Click(battles.gameObject);
			ContactUsCategoryDialog faq = Current<ContactUsCategoryDialog>();
			Assert.Equal(Lang.Tran("faq-battles-body"), Label(faq, "Frame/Body"));

			Click(faq, "Frame/Contact");
			MessageEntryDialog form = Current<MessageEntryDialog>();
			// The message is typed in through UIInput.Insert before Submit, and the mailto link
			// must then carry it escaped with Uri.EscapeDataString.
			Find(form, "Frame/Input").GetComponent<UIInput>().Insert("My replay does not start");
			Click(form, "Frame/Submit");

			Assert.True(form.IsClosed);
			// Sending opens a mailto URL, which shows up as an OpenURL line in the log, and its
			// text pairs the category key with Profile.Clide.
			string mail = log.Last(l => l.Contains("OpenURL: mailto:"));
			Assert.Contains(Uri.EscapeDataString("[faq-battles] " + Profile.Clide), mail);
			Assert.Contains(Uri.EscapeDataString("My replay does not start"), mail);
		}

		[Fact]
		public void TheInventoryListsTheStartingChestAndShowsWhatItHolds()
		{
			Click(CanvasHud.Instance, "Hub");
			HubDialog hub = Current<HubDialog>();
			// The Rooster count badge on the Inventory button reads 1, matching the single chest
			// the inventory then lists.
			Assert.Equal("1", Label(hub, "Frame/Buttons/Inventory/Rooster/Count"));

			Click(hub, "Frame/Buttons/Inventory");
			InventoryDialog inventory = Current<InventoryDialog>();
			RewardInfo chest = inventory.GetComponentsInChildren<RewardInfo>().Single();
			Assert.Equal(ConfigUtils.GetChestName("common-chest"), Label(chest, "Reward/Title"));
			Assert.False(Find(inventory, "Frame/Empty").activeSelf);
			// Opening the inventory also sends a rooster update whose InventoryViewTime value is
			// above zero.
			Assert.Contains(Sent(r => r.updateRoosters).roosters, r => r.roosterId == "InventoryViewTime" && r.roosterValue > 0);

			Click(chest, "Reward/Info");
			CrystalContentsDialog contents = Current<CrystalContentsDialog>();
			Assert.Equal(Lang.Tran("chest-common-desc"), Label(contents, "Frame/Description"));
		}

		[Fact]
		public void TheHubsPersonalTournamentStartsTheTournamentAndThenShowsItRunning()
		{
			Click(CanvasHud.Instance, "Hub");
			HubDialog hub = Current<HubDialog>();
			Click(hub, "Frame/Buttons/PersonalTournament");
			BasicDialog offer = Current<BasicDialog>();
			Assert.Equal(Lang.Tran("contest-perstour-available"), Label(offer, "Frame/Body"));
			// The offer is a generic BasicDialog with several ButtonSymbols, so the Start button
			// is picked by its translated label.
			Click(offer.GetComponentsInChildren<ButtonSymbol>().First(b => b.InternalLabels[0].text == Lang.Tran("contest-start")).gameObject);

			ReqStartContest sent = Sent(r => r.startPersonalTournament);
			Assert.Equal("personal-tournament", sent.contestId);
			// The contest state changes only once the server has answered, so frames run until the
			// profile holds the in-progress state.
			RunUntil(() => Profile.Contests.PersonalTournament is PersonalTournamentInProgress);

			Click(Current<HubDialog>(), "Frame/Buttons/PersonalTournament");
			BasicDialog running = Current<BasicDialog>();
			TimeSpan left = Profile.Contests.PersonalTournament.GetTimeToExpire();
			// A tournament that has just started has about 24 hours left, and the range of 23.9 to
			// 24.01 allows for the time the test itself takes.
			Assert.InRange(left.TotalHours, 23.9, 24.01);
			Assert.Equal(Lang.Tran("contest-perstour"), Label(running, "Frame/Title"));
			Assert.StartsWith(Lang.Tran("contest-perstour-inprogress") + "\nEnds in ", Label(running, "Frame/Body"));
			// The body ends with a countdown made of a number and a d or h unit, such as "Ends in
			// 23h".
			Assert.Matches("Ends in [0-9]+[dh]", Label(running, "Frame/Body"));
		}

		[Fact]
		public void TheHubsEliteModeStartsEliteModeAndThenShowsItRunning()
		{
			Click(CanvasHud.Instance, "Hub");
			Click(Current<HubDialog>(), "Frame/Buttons/Elite");
			BasicDialog offer = Current<BasicDialog>();
			Assert.Equal(Lang.Tran("contest-elitemode-available"), Label(offer, "Frame/Body"));
			Click(offer.GetComponentsInChildren<ButtonSymbol>().First(b => b.InternalLabels[0].text == Lang.Tran("contest-start")).gameObject);

			Assert.Equal("elite-mode", Sent(r => r.startEliteMode).contestId);
			RunUntil(() => Profile.Contests.EliteMode is EliteModeInProgress);
			// An elite mode that has just started does not cap honor.
			Assert.False(Profile.Contests.EliteMode.ShouldCapHonor());

			Click(Current<HubDialog>(), "Frame/Buttons/Elite");
			TimeSpan left = Profile.Contests.EliteMode.GetTimeToExpire();
			Assert.InRange(left.TotalHours, 23.9, 24.01);
			Assert.StartsWith(Lang.Tran("contest-elitemode-inprogress") + "\nEnds in ", Label(Current<BasicDialog>(), "Frame/Body"));
			Assert.Matches("Ends in [0-9]+[dh]", Label(Current<BasicDialog>(), "Frame/Body"));
		}

		[Fact]
		public void AGiftCodeTypedInTheSettingsIsRedeemedAndARefusedOneIsExplained()
		{
			Click(CanvasHud.Instance, "Hub");
			Click(Current<HubDialog>(), "Frame/Buttons/Settings");
			SettingsDialog settings = Current<SettingsDialog>();
			Click(settings, "Frame/Pages/Account/CDKey");
			CDKeyDialog dialog = Current<CDKeyDialog>();

			Find(dialog, "Frame/Input").GetComponent<UIInput>().Insert("NOSUCHCODE");
			Click(dialog, "Frame/Submit");
			// The refusal comes back from the server, so frames run until the result label is
			// active.
			RunUntil(() => Find(dialog, "Frame/Result").activeSelf);
			Assert.Equal("That code cannot be used", Label(dialog, "Frame/Result"));

			UIInput input = Find(dialog, "Frame/Input").GetComponent<UIInput>();
			// The input is cleared first so that the second code is not appended to the refused
			// one.
			input.value = string.Empty;
			input.Insert("WELCOME");
			Click(dialog, "Frame/Submit");
			RunUntil(() => dialog.IsClosed);
			Assert.Equal("WELCOME", Sent(r => r.redeemPromoCode).code);
			// A redeemed code closes both the code dialog and the settings dialog beneath it.
			Assert.True(settings.IsClosed);
		}

		[Fact]
		public void ThePushSettingsSendTheNotificationsTurnedOff()
		{
			Click(CanvasHud.Instance, "Hub");
			Click(Current<HubDialog>(), "Frame/Buttons/Settings");
			Click(Current<SettingsDialog>(), "Frame/Pages/Account/Notifications");
			// The screen is held as a BaseDialog so that IsClosed can be checked after Close, and
			// its NotificationsDialog component is read from the same object.
			BaseDialog dialog = Current<BaseDialog>();
			NotificationsDialog push = dialog.GetComponent<NotificationsDialog>();
			Assert.Equal(1, Find(push, "Frame/Toggles/Buildings").GetComponent<SATabbedUI>().ActiveTabIndex);

			Click(push, "Frame/Toggles/Buildings/Off");
			Click(push, "Frame/Close");

			// Closing the dialog sends the disabled list, which holds only the building-complete
			// preference switched off here.
			Assert.Equal(new[] { NotificationPref.NEVER_11_BUILDING_COMPLETE }, Sent(r => r.updateDisabledNotifications).disabledNotifications);
			Assert.True(dialog.IsClosed);
		}
	}
}
