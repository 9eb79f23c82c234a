/*
 * Sets up one selector button in a news feed list. It stores the story id, loads the item
 * thumbnail asynchronously, sets the caption, and wires the click to show that story in the owning
 * feed.
 */
using com.torvinex.wolf.newsconfig;
using UnityEngine;

public class NewsFeedSelectorButton : MonoBehaviour
{
    public string StoryId;
    public UITexture Image;
    public ButtonSymbol Button;
    public UILabel Label;
    public UIWidget SelectedHighlight;

    public void Setup(NewsFeed main, com.torvinex.wolf.newsconfig.NewsFeedStory story)
    {
        StoryId = story.id;
        var storyItem = story.GetItem();
        if (Image && storyItem != null && !string.IsNullOrEmpty(storyItem.thumbnailImageUrl))
        {
            // The callback may run after this object is destroyed. The Unity bool check on this
            // skips the texture assignment in that case.
            CachedURLImageLoader.Instance.Load(storyItem.thumbnailImageUrl, delegate(string url)
                                                                     {
                                                                         if (this)
                                                                         {
                                                                             Image.mainTexture = CachedURLImageLoader.Instance.GetTexture(url);
                                                                         }
                                                                     }
            );
            // The caption is set only on the thumbnail path. A story with no thumbnail URL leaves
            // the label as it was.
            PopulateUtil.Activate(Label, storyItem.thumbnailText);
        } else if (Image) {
            // Clears the texture so a reused button shows no image from an earlier story.
            Image.mainTexture = null;
        }
        if(Button) {
            // Replaces any earlier click handler, so calling Setup again doesn't stack handlers.
            Button.ResetOnClick(sym => main.SetStory(story));
        }
    }
}
