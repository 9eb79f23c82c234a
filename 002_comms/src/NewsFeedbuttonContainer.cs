/*
 * Drives a HUD news button. After an optional delay it loads the pinned stories and shows the
 * thumbnail of one story, or rotates through several stories on a timer. It then shows unseen
 * popup stories one after another. It waits until the earliest story expires and runs the whole
 * setup again. OnDisable stops the setup and rotation coroutines, and OnEnable starts them fresh.
 * A soloStoryId pins the button to one story, and clicking then opens that story's alert instead
 * of the full feed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.newsconfig;
using UnityEngine;

public class NewsFeedButtonContainer : MonoBehaviour
{
    [SerializeField]
    NewsFeedButton NewsFeedButton;
    
    [SerializeField]
    [Tooltip("If set, this button will open only this story, if found, if not found, the button will be hidden. If not set, it will be a generic news feed button.")]
    string soloStoryId;
    
    [SerializeField]
    float loadDelay;
    
    Coroutine setupCoroutine;
    Coroutine loopingCoroutine;
    com.torvinex.wolf.newsconfig.NewsFeedStory currentStory;

    [SerializeField]
    bool automaticallyShowPopupsOnLoad = true;

    /// <summary>
    /// Default rotation interval, replaced in Start by the config value when that is positive.
    /// </summary>
    private float secondsUntilnextSwitch = 10f;

    private void Start()
    {
       float cfgFeedTime = Config.Shared.uiConfig.newsfeedHUDSwitchTimeInSeconds;
       if(cfgFeedTime > 0f) {
          secondsUntilnextSwitch = cfgFeedTime;
      }
    }

    private void OnEnable()
    {
        if(NewsFeedButton) {
            StartNewsfeedButton();
        }
    }

    private void OnDisable()
    {
        if(setupCoroutine!=null) {
            StopCoroutine(setupCoroutine);
        }
        if (loopingCoroutine != null)
        {
            StopCoroutine(loopingCoroutine);
        }
    }

    void StartNewsfeedButton()
    {
        // StartCoroutine fails on an inactive object, so the check avoids that when the restart
        // happens while inactive.
        if (gameObject.activeInHierarchy) {
            setupCoroutine = StartCoroutine(SetupNewsfeedButtonTask());
        }
    }

    IEnumerator SetupNewsfeedButtonTask()
    {
        // Hidden until a story's thumbnail is ready; SetUpNewsFeedButton shows it again.
        NewsFeedButton.gameObject.SetActive(false);
        if (loadDelay > 0f) {
            yield return new WaitForSeconds(loadDelay);
        }
        
        // With no pinned stories the button stays hidden and no expiry refresh is scheduled.
        var stories = Config.NewsHandle.GetPinnedStories(null);
        if(stories.Count > 0) {
            // Steps through NewsFeed's own preparation inside this coroutine before any story is
            // used.
            foreach(var yi in NewsFeed.Prepare()) {
                yield return yi;
            }
            var firstStory = stories[0];
            // The minimum is taken before the solo story is added, so only pinned stories set the
            // refresh time.
            long earliestStoryExpiry = firstStory.endTime; //we want to refresh stuff as soon as something expires
            foreach(var story in stories) {
                if(earliestStoryExpiry > story.endTime) {
                    earliestStoryExpiry = story.endTime;
                }
            }
            if(!string.IsNullOrEmpty(soloStoryId)) {
                var soloStory = Config.NewsConfig.GetStoryById(soloStoryId);
                if (soloStory != null) {
                    firstStory = soloStory;
                    // A solo story that isn't pinned goes to the front of the list. Rotation then
                    // starts with it, at index 0.
                    if(stories.IndexOf(soloStory) < 0) {
                        stories.Insert(0, firstStory);
                    }
                }
            }
            // Rotation runs as a separate coroutine, so popups and the expiry wait below go ahead
            // without waiting for it. A single story is set up inline instead.
            if(stories.Count > 1) {
                var startingIndex = stories.IndexOf(firstStory);
                loopingCoroutine = StartCoroutine(NewsFeedLooping(startingIndex, stories));
            } else {
                yield return StartCoroutine(SetUpNewsFeedButton(firstStory));
            }
            if (automaticallyShowPopupsOnLoad)
            {
                foreach (var popupStory in stories.Where(s => s.popup))
                {
                    // One preference key per story id, so each popup is shown at most once per
                    // environment's prefs.
                    var prefKey = "SeenStory-" + popupStory.id;
                    var hadSeenPopup = EnvironmentPrefs.HasKey(prefKey);
                    if (!hadSeenPopup)
                    {
                        // Passed to the alert task; it runs the delegate that records the story as
                        // seen.
                        Action markPopupAsSeenTask = delegate { EnvironmentPrefs.SetInt(prefKey, 1); EnvironmentPrefs.Save(); };
                        yield return StartCoroutine(NewsFeed.ShowAlertTask(popupStory, markPopupAsSeenTask));
                    }
                }
            }
            
            
            // A zero or negative end time is treated as no expiry.
            if(earliestStoryExpiry > 0L) {
                long msInFuture = earliestStoryExpiry - ServerTime.Instance.GetCurrentTimeLong();
                if(msInFuture > 0L) {
                    // Server times are in milliseconds, e.g. an expiry 90000 ms away waits 90 s.
                    yield return new WaitForSeconds(msInFuture / 1000f);
                    // Rotation must stop before the restart, because the restart starts a new
                    // rotation coroutine.
                    if (loopingCoroutine != null) {
                        StopCoroutine(loopingCoroutine);
                        loopingCoroutine = null;
                    }
                    StartNewsfeedButton();
                }
            }
        }
    }

    private IEnumerator SetUpNewsFeedButton(com.torvinex.wolf.newsconfig.NewsFeedStory story)
    {
        if (story != null && NewsFeedButton != null)
        {
            // Waits for the thumbnail download before the button is shown, so it never appears
            // with a stale or empty image.
            if (story.GetItem() != null && !string.IsNullOrEmpty(story.GetItem().thumbnailImageUrl))
            {
                yield return CachedURLImageLoader.Instance.LoadCoroutine(story.GetItem().thumbnailImageUrl);
                NewsFeedButton.Thumbnail.mainTexture = CachedURLImageLoader.Instance.GetTexture(story.GetItem().thumbnailImageUrl);
            }
            NewsFeedButton.gameObject.SetActive(true);
        }
    }
    
    /// <summary>
    /// Runs until stopped. Each story's thumbnail loads, the button waits the switch interval, then
    /// moves to the next story and wraps to 0 after the last one.
    /// </summary>
    IEnumerator NewsFeedLooping(int startingIndex, List<com.torvinex.wolf.newsconfig.NewsFeedStory> stories)
    {
        int index = startingIndex;
        while(true) {
            // Stored so a click opens whichever story is currently shown.
            currentStory = stories[index];
            yield return StartCoroutine(SetUpNewsFeedButton(currentStory));
            yield return new WaitForSeconds(secondsUntilnextSwitch);
            index++;
            if(index >= stories.Count) {
                index = 0;
            }
        }
    }
    
    public void OnNewsFeedClicked()
    {
        // currentStory is set only by rotation, so with a single story it can still be null here.
        if (string.IsNullOrEmpty(soloStoryId))
        {
            NewsFeed.ShowNewsFeed(currentStory);
        }
        else
        {
            var soloStory = Config.NewsConfig.GetStoryById(soloStoryId);
            if (soloStory != null)
            {
                StartCoroutine(NewsFeed.ShowAlertTask(soloStory, null));
            }
        }
    }
}
