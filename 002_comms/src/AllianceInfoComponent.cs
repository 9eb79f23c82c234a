/*
 * Shows the local player's alliance name in a label, hiding it when there is no profile or no
 * alliance. It refreshes whenever the profile reports a membership change.
 */
using UnityEngine;

public class AllianceInfoComponent : MonoBehaviour {

	[SerializeField] private UILabel nameLabel;
	
	private void Start() {
		Populate();
		if(Session.HasProfile) {
			Session.Instance.Profile.AllianceMembershipChanged += Populate;
		}
	}

	private void OnDestroy() {
		if(Session.HasProfile) {
			Session.Instance.Profile.AllianceMembershipChanged -= Populate;
		}
	}

	private void Populate() {
		if(nameLabel) {
			if(Session.HasProfile && Session.Instance.Profile.InAlliance) {
				nameLabel.enabled = true;
				nameLabel.text = Session.Instance.Profile.Alliance.Name;
			} else {
				nameLabel.enabled = false;
			}
		}
	}
	
}
