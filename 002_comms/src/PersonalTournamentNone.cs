using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;

/// <summary>
/// The personal tournament when none is running; its screen offers the tournament the player may
/// start.
/// </summary>
public class PersonalTournamentNone : PersonalTournamentStage
{
	public override BaseDialog ShowMainDialog()
	{
		ContestTemplate contest = FindAvailableContest();
		if (contest == null)
		{
			return base.ShowMainDialog();
		}
		return BasicDialog.Show(new BasicDialog.DialogData("title-headline-1")
		{
			Title = Lang.Tran("contest-perstour", "Tournament"),
			Body = Lang.Tran("contest-perstour-available", "A tournament is open to you."),
			Buttons = new Dictionary<string, Action> { { Lang.Tran("contest-start", "Start"), () => comms.StartPersonalTournamentCommand.Start(contest) } }
		});
	}
}
