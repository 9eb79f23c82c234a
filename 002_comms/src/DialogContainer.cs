using System.Collections.Generic;

/// <summary>
/// The dialogs a dialog opened, closed along with it.
/// </summary>
public class DialogContainer
{
	private readonly List<SABaseDialog> dialogs = new List<SABaseDialog>();

	public void AddDialog(SABaseDialog dialog)
	{
		if (dialog)
		{
			dialogs.Add(dialog);
			dialog.Closed += HandleClosed;
		}
	}

	public void Close()
	{
		foreach (SABaseDialog dialog in dialogs.ToArray())
		{
			if (dialog)
			{
				dialog.Close();
			}
		}
		dialogs.Clear();
	}

	private void HandleClosed(SABaseDialog dialog)
	{
		dialogs.Remove(dialog);
	}
}
