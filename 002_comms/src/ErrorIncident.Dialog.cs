using System;
using System.Collections.Generic;

public partial class ErrorIncident
{
	partial void ShowDialog()
	{
		BasicDialog dialog = BasicDialog.Show(FriendlyMessage, new Dictionary<string, Action> {
			{ Lang.Tran("error-dialog-restart", "Restart"), () => App.Instance.RestartWithTransition() }
		});
		dialog.CloseOnClick = true;
	}
}
