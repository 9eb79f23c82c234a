/*
 * Narrows the news config to the stories that can be shown now and picks featured ones from them.
 * GetStories keeps ready or live stories inside their time window, and drops those whose item the
 * helper cannot resolve. GetFirstStory and GetPinnedStories work on a supplied list, or fetch one
 * when none is given. Both prefer pinned stories and fall back to the first story with a thumbnail
 * image URL.
 */
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.newsconfig;
using raksha;





public class NewsConfigHandle: ConfigHandle<NewsConfig>
{
    public NewsConfigHandle( raksha.RakshaRoot root ) : base( root )
    {
    }

    public List<com.torvinex.wolf.newsconfig.NewsFeedStory> GetStories()
    {
        long now = ServerTime.Instance.GetCurrentTimeLong();
        // A zero start or end time leaves that side of the window open. With start 0 and end 5000,
        // a story shows until the time reaches 5000.
        return Data.stories.Where(story => story.status == NewsFeedStoryStatus.ready || story.status == NewsFeedStoryStatus.live)
            .Where(story => (story.startTime == 0 || now >= story.startTime) && (story.endTime == 0 || now < story.endTime))
            .Where(story => NewsFeedConfigHelper.GetItem(story) != null)
            .ToList();
    }

    public com.torvinex.wolf.newsconfig.NewsFeedStory GetFirstStory(List<com.torvinex.wolf.newsconfig.NewsFeedStory> stories = null)
    {
        if(stories == null)
        {
            stories = GetStories();
        }

        var story = stories.FirstOrDefault(s => NewsFeedConfigHelper.GetItem(s) != null && s.pinned);
        if(story == null)
        {
            story = stories.FirstOrDefault(s => NewsFeedConfigHelper.GetItem(s) != null && !string.IsNullOrEmpty(NewsFeedConfigHelper.GetItem(s).thumbnailImageUrl));
        }
        
        return story;
    }

    public List<com.torvinex.wolf.newsconfig.NewsFeedStory> GetPinnedStories(List<com.torvinex.wolf.newsconfig.NewsFeedStory> stories = null)
    {
        if(stories == null)
        {
            stories = GetStories();
        }

        var pinned = stories.Where(s => NewsFeedConfigHelper.GetItem(s) != null && s.pinned).ToList();
        // When nothing is pinned, at most one fallback story with a thumbnail is added.
        if(pinned.Count == 0)
        {
            var story = stories.FirstOrDefault(s => NewsFeedConfigHelper.GetItem(s) != null && !string.IsNullOrEmpty(NewsFeedConfigHelper.GetItem(s).thumbnailImageUrl));
            if(story != null)
            {
                pinned.Add(story);
            }
        }
        return pinned;
    }
}
