using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;

/// <summary>
/// Elite mode when it is not running; its screen offers the elite mode the player may start.
/// </summary>
public class EliteModeNone : EliteModeStage
{
	public override BaseDialog ShowMainDialog()
	{
		ContestTemplate contest = Array.Find(Config.Shared.contests, c => c.type == ContestType.ELITEMODE);
		if (contest == null)
		{
			return base.ShowMainDialog();
		}
		return BasicDialog.Show(new BasicDialog.DialogData("title-headline-1")
		{
			Title = Lang.Tran("contest-elitemode", "Elite Mode"),
			Body = Lang.Tran("contest-elitemode-available", "Elite mode is open to you."),
			Buttons = new Dictionary<string, Action> { { Lang.Tran("contest-start", "Start"), () => comms.StartEliteModeCommand.Start(contest) } }
		});
	}
}
