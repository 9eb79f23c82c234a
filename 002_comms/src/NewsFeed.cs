using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.newsconfig;
using StoryConfig = com.torvinex.wolf.newsconfig.NewsFeedStory;

/// <summary>
/// The news: the story shown (its texts, picture and call to action) and a button for each story
/// of the news config to switch to it. A single story can also be shown alone, as a pop-up.
/// </summary>
public class NewsFeed : BaseDialog
{
	private const string PrefabId = "UI/NewsFeed";
	private const string AlertPrefabId = "UI/NewsFeedAlert";

	public NewsFeedStory StoryView;
	public UITexture StoryImage;
	public SAPooledUITable Selectors;
	public NewsFeedSelectorButton SelectorPrefab;

	private StoryConfig shownStory;
	private List<StoryConfig> stories;

	/// <summary>
	/// Downloads the thumbnails of the stories, one after the other.
	/// </summary>
	public static IEnumerable<YieldInstruction> Prepare()
	{
		foreach (StoryConfig story in Config.NewsHandle.GetStories())
		{
			NewsFeedStoryItem item = story.GetItem();
			if (item != null && !string.IsNullOrEmpty(item.thumbnailImageUrl))
			{
				yield return CachedURLImageLoader.Instance.LoadCoroutine(item.thumbnailImageUrl);
			}
		}
	}

	public static NewsFeed ShowNewsFeed(StoryConfig story)
	{
		NewsFeed feed = RootUI.AddDialogPrefab<NewsFeed>(ResourceLoader.Instance.Load<GameObject>(PrefabId));
		if (feed)
		{
			feed.stories = Config.NewsHandle.GetStories();
			feed.shownStory = story ?? Config.NewsHandle.GetFirstStory(feed.stories);
		}
		return feed;
	}

	/// <summary>
	/// Shows the story alone and waits until it is closed; onShown runs then.
	/// </summary>
	public static IEnumerator ShowAlertTask(StoryConfig story, Action onShown = null)
	{
		NewsFeed alert = RootUI.AddDialogPrefab<NewsFeed>(ResourceLoader.Instance.Load<GameObject>(AlertPrefabId));
		if (!alert)
		{
			yield break;
		}
		alert.stories = new List<StoryConfig> { story };
		alert.shownStory = story;
		while (alert && !alert.IsClosed)
		{
			yield return null;
		}
		if (onShown != null)
		{
			onShown();
		}
	}

	protected override void Start()
	{
		base.Start();
		if (Selectors && SelectorPrefab && stories.Count > 1)
		{
			Selectors.Populate(SelectorPrefab, stories, (button, story) => button.Setup(this, story));
		}
		SetStory(shownStory);
	}

	public void SetStory(StoryConfig story)
	{
		shownStory = story;
		if (story == null)
		{
			return;
		}
		if (StoryView)
		{
			StoryView.Setup(story);
		}
		NewsFeedStoryItem item = story.GetItem();
		if (StoryImage)
		{
			StoryImage.mainTexture = item == null ? null : CachedURLImageLoader.Instance.GetTexture(item.thumbnailImageUrl);
		}
		if (Selectors)
		{
			foreach (NewsFeedSelectorButton selector in Selectors.GetComponentsInChildren<NewsFeedSelectorButton>(true))
			{
				GameObjectUtils.SetActiveIfExists(selector.SelectedHighlight, selector.StoryId == story.id);
			}
		}
	}
}
