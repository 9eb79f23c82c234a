/*
 * Fills a label with the profile's unique name, or clears it when no profile exists, and falls
 * back to the UILabel on the same object when none is assigned.
 */
using UnityEngine;

/// <summary>
/// Actual username.
/// </summary>
#region Actual Username

public class ActualUsername : MonoBehaviour
{
    [SerializeField] private UILabel label;

    void Awake()
    {
        if (!label)
        {
            label = GetComponent<UILabel>();
        }
    }
    private void Start()
    {
        if (Session.HasProfile)
        {
            this.label.text = Session.Instance.Profile.UniqueName;
        }
        else
        {
            this.label.text = string.Empty;
        }
    }
}
#endregion
