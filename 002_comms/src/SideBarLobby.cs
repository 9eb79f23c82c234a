/*
 * Lists every room channel and then every whisper channel in a pooled table. Clicking one makes it
 * the active channel and pushes the channel page. On enable it refreshes at once and, for an
 * alliance, loads members or online status in the background. The completion callbacks only set a
 * flag, and LateUpdate rebuilds the table once the flag is set and the page is interactable.
 */
using UnityEngine;
using System.Collections.Generic;

public class SideBarLobby : SideBarPage
{
  [SerializeField]
  private SideBarChannelPage channelPage;

  [SerializeField] 
  private SAPooledUITable table;

  [SerializeField]
  private SideBarLobbyItem itemPrefab;
  
  [SerializeField]
  private UILabel unreadLbl;

  private ChatsManager chatsManager;
  private bool invalidated;

  void Awake()
  {
    chatsManager = Session.Instance.Chat;
  }

  void Start()
  {
    table.GridPanel.depth = -2;
  }

  void OnEnable()
  {
    Refresh();

    Alliance alliance = Session.Instance.MyAlliance;

    if(alliance != null)
    {
      if(alliance.Members.Loaded)
      {
        if ( GameFeatures.Instance.Features_ChatOnlineStatus && !alliance.Members.HasRecentOnlineStatus() ) {
          Session.Instance.MyAlliance.Members.LoadOnlineStatus (
            delegate {
              // Only flags the list. The rebuild waits for LateUpdate and an interactable stack,
              // so it does not happen mid-tween.
              invalidated = true;
            }
          );
        }
      }
      else
      {
        alliance.Members.Load(OnMembersLoaded);
      }
    }
  }

  private void OnMembersLoaded ()
  {
    if (!this)
    {
      return;
    }

    Alliance alliance = Session.Instance.MyAlliance;
    if(alliance != null)
    {
      // If the feature is off or the status is already recent, the loaded members alone trigger a
      // refresh.
      if (GameFeatures.Instance.Features_ChatOnlineStatus && !alliance.Members.HasRecentOnlineStatus())
      {
        Session.Instance.MyAlliance.Members.LoadOnlineStatus (
          delegate {
            invalidated = true;
          }
        );
      }
      else
      {
        invalidated = true;
      }
    }
  }

  void Update()
  {
    if(unreadLbl)
    {
      unreadLbl.text = Lang.Tran ("chat-unreadmessages", "count" ,
                                  StringUtils.AddCommasToNumber( chatsManager.TotalNonGlobalUnreadCount ) , "[count] UNREAD MESSAGES");
    }
  }

  void LateUpdate()
  {
    if(invalidated && Interactable)
    {
      Refresh();
    }
  }

  void Refresh()
  {
    // Any pending flag stays set while the table is inactive, so LateUpdate retries later.
    if(!this || !table.gameObject.activeInHierarchy || itemPrefab == null)
    {
      return;
    }

    invalidated = false;

    List<ChatChannel> rooms = chatsManager.GetRoomChannels ();
    List<ChatChannel> whispers = chatsManager.FindAllWhisperChannels ();
    List<ChatChannel> channels = new List<ChatChannel>(rooms);
    channels.AddRange (whispers);

    table.Populate( itemPrefab , channels , PopulateCell );
  }

  private void PopulateCell( SideBarLobbyItem ui , ChatChannel data )
  {
    ui.Clicked -= HandleChannelClicked; // remove any first just in case
    ui.Clicked += HandleChannelClicked;
    ui.Populate(data);
  }

  private void HandleChannelClicked(SideBarLobbyItem item)
  {
    if(channelPage && pageStack && Interactable)
    {
      // The active channel is set before pushing, because the channel page binds to it in its
      // Start.
      chatsManager.ActiveChannel = item.Channel;
      pageStack.PushPage(channelPage);
    }
  }
}
