/*
 * Manages a horizontal stack of sidebar pages inside one clipped NGUI panel. Each pushed page is
 * placed one content width to the right of the previous one, and ContentPanelPageScroll slides the
 * panel and its clip region so that a page index is in view. Push and pop tween that property with
 * HOTween, hide the pages below the top once settled, and destroy a popped page at the end. Show
 * builds the lobby page on first use, and Hide deactivates every page. While the sidebar is
 * closed, new messages in the active channel can raise a speech bubble.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Collections.Generic;
using com.torvinex.wolf.model;

public class SideBarContent : MonoBehaviour
{
  const float TWEEN_SECONDS = 0.33f;
  const EaseType TWEEN_EASE = EaseType.EaseOutQuad;

  [SerializeField]
  private SideBarPage lobbyPrefab;

  [SerializeField]
  private UIPanel contentPanel;

  [SerializeField]
  private RoosterSymbol unreadRooster;

  [SerializeField]
  private SideSpeechBubble speechBubblePrefab;

  [SerializeField]
  private GameObject speechBubbleSpawnPoint;

  /// <summary>
  /// Width of one page, read from the panel's clip region in Awake. All page offsets are multiples
  /// of it.
  /// </summary>
  private int contentWidth;
  private bool parentInteractable;
  private bool shown;
  private bool tweening;
  /// <summary>
  /// Page already removed from the list but still on screen during the pop tween. KillTween
  /// destroys it if the tween is cut short.
  /// </summary>
  private SideBarPage poppedPage;

  private List<SideBarPage> pages = new List<SideBarPage>();

  private ChatsManager chatsManager;
  private SideSpeechBubble speechBubble;

  void Awake()
  {
    contentPanel.alwaysOnScreen = true;
    Vector4 clipRegion = contentPanel.baseClipRegion;
    // The clip height is set to the root UI height, and PushPage passes this height on to every
    // page.
    clipRegion.w = RootUI.Instance.Height;
    contentPanel.baseClipRegion = clipRegion;
    contentWidth = (int) clipRegion.z;
  }

  void Start()
  {
    if(unreadRooster)
    {
      chatsManager = Session.Instance.Chat;
      unreadRooster.RefreshEveryFrame = true;
      unreadRooster.SetRoosterFormula (delegate () {
        return chatsManager == null ? 0 : chatsManager.TotalNonGlobalUnreadCount;
      });

      if (chatsManager != null)
      {
        chatsManager.Added += HandleAdded;
      }
    }
  }

  void HandleAdded (ChatChannel channel, IChatItem chatitem)
  {
    // A bubble appears only for the active channel, outside the sector, social and global scopes,
    // while the sidebar is closed and the device setting allows it.
    if (channel.Scope != ChatTO.Scope.SECTOR 
      && channel.Scope != ChatTO.Scope.SOCIAL 
      && channel.Scope != ChatTO.Scope.GLOBAL 
      && channel == chatsManager.ActiveChannel 
      && !shown
      && DeviceSettings.ChatNotificationBubble)
    {
      // A bubble that is still alive gets its text replaced instead of a second one being spawned.
      if (speechBubble && speechBubble.IsAlive())
      {
        speechBubble.Set(chatitem);
      } 
      else if (speechBubblePrefab && speechBubbleSpawnPoint) 
      {
        speechBubble = NGUITools.AddChild(speechBubbleSpawnPoint, speechBubblePrefab.gameObject).GetComponent<SideSpeechBubble>();
        speechBubble.Set(chatitem);
      }
    }
  }

  public void SetInteractable (bool value)
  {
    parentInteractable = value;

    // Panels are marked static while not interactable. This applies to this panel and to every
    // panel under each page, inactive ones included.
    contentPanel.widgetsAreStatic = !value;
    foreach (SideBarPage page in pages)
    {
      if(page)
      {
        foreach(UIPanel panel in page.GetComponentsInChildren<UIPanel> ( true ))
        {
          if(panel)
          {
            panel.widgetsAreStatic = !value;
          }
        }
      }
    }
  }

  public void Show()
  {
    if(shown)
    {
      return;
    }
    
    if (speechBubble && speechBubble.IsAlive()) {
      speechBubble.Kill();
    }

    shown = true;

    // The first Show creates the lobby page. It is placed without a tween, because PushPage turns
    // animation off when there is no old page.
    if(pages.Count == 0 && lobbyPrefab)
    {
      PushPage(lobbyPrefab, true);
    }

    if(pages.Count > 0)
    {
      SideBarPage page = TopPage;
      if(page)
      {
        KillTween();
        // Jumps straight to the top page after cancelling any half-finished tween.
        ContentPanelPageScroll = pages.Count - 1;
        page.gameObject.SetActive(true);
      }
    }
  }

  public void Hide()
  {
    if (!shown)
    {
      return;
    }
    shown = false;
    KillTween();
    HideAllPages();
  }

  public SideBarPage PushPage(SideBarPage prefab, bool animate = true)
  {
    if (prefab == null)
    {
      return null;
    }

    // Finishes any running push or pop first, which destroys a page still being popped.
    KillTween();

    int height = RootUI.Instance.Height;
    SideBarPage page = NGUITools.AddChild(contentPanel.gameObject, prefab.gameObject).GetComponent<SideBarPage>();
    page.SetPageStack(this, Mathf.CeilToInt(contentPanel.baseClipRegion.w));

    UIWidget widget = page.GetComponent<UIWidget>();

    if (widget)
    {
      if(widget.pivot != UIWidget.Pivot.TopLeft && widget.pivot != UIWidget.Pivot.Left)
      {
        Debug.LogWarning ("Pushed page need to be left / top-left aligned");
      }

      SideBarPage oldPage = TopPage;
      if(oldPage == null)
      {
        animate = false;
      }

      // Pages sit side by side. With a width of 300, page index 2 goes to x = 600. TopLeft-pivoted
      // pages are raised by half the height; Left-pivoted pages stay at y = 0.
      float x = pages.Count * contentWidth; 
      float y = widget.pivot != UIWidget.Pivot.TopLeft ? 0 : height * 0.5f;
      widget.transform.localPosition = new Vector3(x, y, 0);

      int newPageIndex = pages.Count;
      pages.Add (page);

      if (animate)
      {
        tweening = true;
        TweenParms tweenParms = new TweenParms();
        tweenParms.NewProp("ContentPanelPageScroll", newPageIndex);
        tweenParms.Ease( TWEEN_EASE );
        tweenParms.OnComplete( delegate(TweenEvent p_callbackData) {
          HideAllPagesBelowTop();
          tweening = false;
        });
        // HOTween animates the ContentPanelPageScroll property by name. Pages below the top are
        // hidden only on completion, so the old page stays visible while sliding.
        HOTween.To(this, TWEEN_SECONDS, tweenParms );
      }
      else
      {
        tweening = false;
        ContentPanelPageScroll = newPageIndex;
      }
    }
    else
    {
      Debug.LogWarning ("Pushed page need to have UIWidget");
      // Without a widget the page cannot be positioned, so all other pages are hidden and it is
      // added without scrolling.
      HideAllPages();
      pages.Add (page);
    }
    return page;
  }

  public float ContentPanelPageScroll
  {
    // The inverse of the setter. With width 300 and value 2, the clip centre x is 750, and (750 -
    // 150) / 300 gives back 2.
    get { return (contentPanel.baseClipRegion.x - contentWidth * 0.5f) / contentWidth; }
    // Moves the panel left by (value + 1) widths and moves the clip centre to (value + 0.5)
    // widths. Their sum stays at -0.5 widths, so the window holds still while its content slides.
    // With value 2 and width 300, the panel goes to x = -900 and the clip centre to 750.
    set {
      Transform panelTraneform = contentPanel.transform;
      Vector3 position = panelTraneform.localPosition;
      position.x = -(value + 1.0f) * contentWidth;
      panelTraneform.localPosition = position;
      
      Vector4 region = contentPanel.baseClipRegion;
      region.x = (value + 0.5f) * contentWidth;
      contentPanel.baseClipRegion = region;
    }
  }

  public void PopPage()
  {
    // The bottom page is never popped.
    if(pages.Count > 1)
    {
      KillTween();

      SideBarPage poppingPage = TopPage;
      // The page leaves the list at once, so TopPage and the tween target refer to the page
      // underneath. Its object survives until the tween completes.
      pages.Remove(poppingPage);
      poppedPage = poppingPage;

      SideBarPage topPage = TopPage;
      if(topPage != null) 
      {
        topPage.gameObject.SetActive(true);
      }

      tweening = true;
      TweenParms tweenParms = new TweenParms();
      tweenParms.NewProp("ContentPanelPageScroll", pages.Count - 1f);
      tweenParms.Ease( TWEEN_EASE );
      tweenParms.OnUpdate( delegate(TweenEvent p_callbackData) {
        // The panel is invalidated every tween step while its clip region moves.
        contentPanel.Invalidate(true);
      });
      tweenParms.OnComplete( delegate(TweenEvent p_callbackData) {
        if(poppingPage)
        {
          Destroy(poppingPage.gameObject);
        }
        poppedPage = null;
        HideAllPagesBelowTop();
        tweening = false;
      });
      HOTween.To(this, TWEEN_SECONDS, tweenParms );
    }
    else
    {
      Debug.LogWarning ("Nothing left to pop.");
    }
  }

  /// <summary>
  /// Returns the last page still alive, dropping destroyed entries from the end along the way. It
  /// returns null when none remain.
  /// </summary>
  SideBarPage TopPage
  {
    get 
    { 
      SideBarPage page = null;
      int index = pages.Count;
      while (index > 0)
      {
        --index;
        page = pages[index];
        if(page)
        {
          break;
        }
        pages.RemoveAt(index);
      }
      return page; 
    }
  }


  public bool CanInteract()
  {
    // Input is blocked while a push or pop tween runs.
    return parentInteractable && !tweening;
  }

  void HideAllPages()
  {
    foreach(SideBarPage page in pages)
    {
      if(page)
      {
        page.gameObject.SetActive (false);
      }
    }
  }

  void HideAllPagesBelowTop()
  {
    for(int i = pages.Count-2; i >= 0; --i)
    {
      if(pages[i])
      {
        pages[i].gameObject.SetActive(false);
      }
    }
  }

  private void KillTween()
  {
    HOTween.Kill (this);
    tweening = false;
    if (poppedPage)
    {
      Destroy(poppedPage.gameObject);
    }
    poppedPage = null;
  }

  void OnDestroy()
  {
    if (chatsManager != null)
    {
      chatsManager.Added -= HandleAdded;
    }
  }
}
