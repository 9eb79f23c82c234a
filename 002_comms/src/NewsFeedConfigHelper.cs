/*
 * Extension that picks the first enabled item of a news story and logs a warning on the newsfeed
 * channel when none is enabled.
 */
using System.Linq;
using com.torvinex.wolf.newsconfig;
using UnityEngine;

public static class NewsFeedConfigHelper
{
    public static NewsFeedStoryItem GetItem(this com.torvinex.wolf.newsconfig.NewsFeedStory story)
    {
        var item = story.items.FirstOrDefault(i => i.enabled);
        if (item == null)
        {
            Logger.WarnCh("newsfeed", "Missing story item for " + story.id);
        }
        // May return null; callers check for it.
        return item;
    }
}
