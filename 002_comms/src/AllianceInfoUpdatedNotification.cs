/*
 * Keeps the payload from PopulateFromTo and, when the notification arrives live, copies it into
 * the profile's alliance only if both exist and their ids match. With an alliance-scoped chat
 * channel open, the records then get to insert the alliance MotD.
 */
using UnityEngine;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

public class AllianceInfoUpdatedNotification : NotificationBase
{
	private AllianceTO updatedAlliance;

	public override void PopulateFromTo(NotificationTO notificationTo)
	{
		base.PopulateFromTo(notificationTo);
		
		updatedAlliance = notificationTo.allianceInfoUpdated;
	}

	protected override void OnAddedLive()
    {
        base.OnAddedLive();

	    if (Profile.Alliance != null && updatedAlliance != null && Profile.Alliance.Id == updatedAlliance.id)
	    {
            Profile.Alliance.PopulateFromTO(updatedAlliance);

            if (Session.Instance.Chat.ActiveChannel != null && Session.Instance.Chat.ActiveChannel.Scope == ChatTO.Scope.ALLIANCE)
		    {
                UserProfile.Current.Records.InsertAllianceMotDIfRequired();
            }
        }
	}
}
