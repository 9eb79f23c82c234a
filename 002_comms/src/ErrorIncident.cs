using System;
using System.Collections.Generic;

/// <summary>
/// Something that went wrong, raised through App.Instance.Errors: a code (ErrorCodes,
/// ErrorCategory), the text shown to the player (FriendlyMessage) and the text logged (Message).
/// </summary>
public class ErrorIncident
{
	public readonly int Code;

	public readonly string Message;

	private readonly string friendlyMessage;

	/// <summary>
	/// Logged at error level when raised; an error that came from the Unity log is already there.
	/// </summary>
	public bool LogAsError = true;

	/// <summary>
	/// The app's files look damaged (a reinstall may help).
	/// </summary>
	public bool ReleatedToAppIntegrity;

	/// <summary>
	/// The device could not write a file (it may be full).
	/// </summary>
	public bool ReleatedToWriteProblem;

	public ErrorIncident(int code, string friendlyMessage, string message)
	{
		Code = code;
		this.friendlyMessage = friendlyMessage;
		Message = message;
	}

	public string FriendlyMessage
	{
		get
		{
			if (!string.IsNullOrEmpty(friendlyMessage))
			{
				return friendlyMessage;
			}
			if (ReleatedToWriteProblem)
			{
				return Lang.Tran("error-write-problem", "Could not save game data. Please check that your device has free space.");
			}
			if (ReleatedToAppIntegrity)
			{
				return Lang.Tran("error-app-integrity", "The game's files are damaged. Please reinstall the game.");
			}
			return Lang.Tran("error-generic", "Something went wrong. Please restart the game.") + " (" + Code + ")";
		}
	}

	/// <summary>
	/// Tells the player, who can only restart the game from here.
	/// </summary>
	public virtual void Show()
	{
		Logger.WarnCh(LogChannels.Error, "Error shown to player: " + FriendlyMessage);
		ShowDialog();
	}

	public override string ToString()
	{
		return "Error " + Code + ": " + Message;
	}

	private void ShowDialog()
	{
		BasicDialog dialog = BasicDialog.Show(FriendlyMessage, new Dictionary<string, Action> {
			{ Lang.Tran("error-dialog-restart", "Restart"), () => App.Instance.RestartWithTransition() }
		});
		dialog.CloseOnClick = true;
	}
}
