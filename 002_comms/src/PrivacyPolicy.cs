using UnityEngine;

class PrivacyPolicy
{
	
	public PrivacyPolicy ()
	{

	}
	
	// Called when user clicks on the Privacy Policy button.
	public static void PrivacyPolicyButtonClicked () {
		string url = Lang.TranWithoutDebug ("privacy-policy-button-url", "http://www.studio.example/help/privacy-policy-3/");
		// A null or empty translation opens no page.
		if (!string.IsNullOrEmpty(url)) {
			Application.OpenURL(url);
		}
	}
}
