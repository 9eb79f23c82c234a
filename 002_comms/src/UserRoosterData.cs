/*
 * Stores per-player integer markers in one string-keyed dictionary. RoosterType names hold counts
 * or times in Unix seconds, and keys with the vt_ prefix flag troops as viewed. PopulateFromTO
 * rebuilds the dictionary from the profile TO, and setters send the whole dictionary through an
 * update-roosters command when asked to save.
 */
using com.torvinex.wolf.model;
using System;
using System.Linq;
using System.Collections.Generic;

public class UserRoosterData : PlayerComponent
{
    const string TROOP_VIEWED_PREFIX = "vt_";

    private Dictionary<string, int> roosterData;

    public UserRoosterData()
    {
    }

    // Populate From our profile TO's collection of roosters,
    public override void PopulateFromTO(PlayerTO to)
    {
        base.PopulateFromTO(to);

        // The dictionary is replaced on each load, so values set locally but absent from the TO
        // are dropped.
        roosterData = new Dictionary<string, int>();

        if (to.profileExtra != null && to.profileExtra.roosterData != null)
        {
            // Iterate through collection of roosters profile TO has and add data
            foreach (var v in to.profileExtra.roosterData)
            {
                try
                {
                    // Troop-viewed keys are kept as they arrive. Any other id must parse as a
                    // RoosterType, and the parsed name becomes the key, so a numeric id is stored
                    // under its enum name.
                    if (v.roosterId.StartsWith(TROOP_VIEWED_PREFIX))
                    {
                        roosterData[v.roosterId] = v.roosterValue;
                    }
                    else
                    {
                        // Convert RoosterId from string into RoosterType
                        RoosterType id = (RoosterType)Enum.Parse(typeof(RoosterType), v.roosterId);

                        // Add these rooster tiggers to our profiles hash in the game client
                        roosterData[id.ToString()] = v.roosterValue;
                    }
                }
                catch (Exception e)
                {
                    // An id that fails to parse is logged and skipped, and the rest of the list
                    // still loads.
                    Logger.ErrorCh("UI", ErrorCodes.RoosterError, "Error trying to parse rooster " + v.roosterId + ": " + e);
                }
            }
        }
    }

    private void SaveRoosters()
    {
        comms.UpdateRoostersCommand.TryCreateAndEnqueue(roosterData);
    }

    public void SetRoosterToCurrentTime(RoosterType rooster, bool andSave = true)
    {
        // REturns time in Mili-Seconds => unix time stamp
        if (roosterData == null)
            roosterData = new Dictionary<string, int>();

        // Stored as Unix seconds. Unlike the other setters, this one saves whenever andSave is
        // true, even if the value is unchanged.
        roosterData[rooster.ToString()] = DateUtils.DateTimeToUnixMSTimestampSeconds(ServerTime.Instance.GetCurrentTime());

        if (andSave)
            SaveRoosters();
    }

    /// <summary>
    /// Converts a stored marker from Unix seconds back to a time; a missing marker yields the Unix
    /// epoch instead of null.
    /// </summary>
    public DateTime GetRoosterValueAsTime(RoosterType rooster)
    {
        // Retrieves data sent from server via hash
        if (roosterData != null && roosterData.ContainsKey(rooster.ToString()))
        {
            return DateUtils.UnixTimeStampSecondsToDateTime(roosterData[rooster.ToString()]);
        }

        // Rooster doesn't exist here, let's send a 0 back?
        return DateUtils.UnixTimeStampToDateTime(0);
    }

    public void SetRoosterCount(RoosterType rooster, int count, bool andSave = true)
    {
        if (roosterData == null)
            roosterData = new Dictionary<string, int>();

        // Sends only when the key is new or the count differs, so repeated equal writes cause no
        // command.
        if (!roosterData.ContainsKey(rooster.ToString()) || roosterData[rooster.ToString()] != count)
        {
            roosterData[rooster.ToString()] = count;

            if (andSave)
                SaveRoosters();
        }
    }

    /**
	 * Return current rooster value (int)
	 * */
    public int GetRoosterValue(RoosterType rooster)
    {
        if (roosterData != null && roosterData.ContainsKey(rooster.ToString()))
        {
            return roosterData[rooster.ToString()];
        }
        return 0;
    }

    public bool HasTroopBeenViewed(string id)
    {
        // A troop counts as viewed only when its vt_ key exists with a value above zero.
        return roosterData != null && roosterData.ContainsKey(TROOP_VIEWED_PREFIX + id) && roosterData[TROOP_VIEWED_PREFIX + id] > 0;
    }

    public void SetTroopViewed(string id, bool andSave = true)
    {
        if (roosterData == null)
            roosterData = new Dictionary<string, int>();

        var key = TROOP_VIEWED_PREFIX + id;
        if (!roosterData.ContainsKey(key) || roosterData[key] != 1)
        {
            roosterData[key] = 1;

            if (andSave)
                SaveRoosters();
        }
    }
}
