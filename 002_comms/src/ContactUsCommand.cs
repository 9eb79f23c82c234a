using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The contact form: the player writes a message, which goes to support as an e-mail with their
/// clide, the FAQ category and the app configuration.
/// </summary>
public static class ContactUsCommand
{
	private const string SupportAddress = "support@torvinex.com";

	public static Coroutine StartSendTask(string categoryId)
	{
		return Session.Instance.StartCoroutine(SendTask(categoryId));
	}

	private static IEnumerator SendTask(string categoryId)
	{
		MessageEntryDialog dialog = MessageEntryDialog.Show(
			Lang.Tran("contactus-title", "Contact Us"),
			Lang.Tran("contactus-desc", "Tell us how we can help"),
			Lang.Tran("contactus-send", "Send"));
		while (!dialog.IsClosed)
		{
			yield return null;
		}
		if (!dialog.Submitted)
		{
			yield break;
		}
		string clide = Session.HasProfile ? Session.Instance.Profile.Clide : string.Empty;
		string subject = "[" + (categoryId ?? "general") + "] " + clide;
		string body = dialog.InputValue + "\n\n" + clide + " " + AppConfig.Selected().name;
		Application.OpenURL("mailto:" + SupportAddress + "?subject=" + Uri.EscapeDataString(subject) + "&body=" + Uri.EscapeDataString(body));
	}
}
