using System;
using UnityEngine;

/// <summary>
/// The alliance war screen after a raid: how the war stands. OnClosedDialog tells whether the
/// player went on to raid again (true) or just closed it (false).
/// </summary>
public class AllianceLeagueRaidDialog : BaseDialog
{
	public UILabel StatusLabel;

	public event Action<bool> OnClosedDialog;

	private bool raidAgain;

	protected override void Start()
	{
		base.Start();
		PopulateUtil.Activate(StatusLabel, Lang.Tran("alliance-war-raid-status", "The war goes on"));
	}

	public void RaidAgainClicked()
	{
		raidAgain = true;
		Close();
	}

	public override void Close()
	{
		bool wasOpen = !IsClosed;
		base.Close();
		if (wasOpen && OnClosedDialog != null)
		{
			OnClosedDialog(raidAgain);
		}
	}
}
