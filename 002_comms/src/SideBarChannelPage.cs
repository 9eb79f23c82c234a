/*
 * Shows the active chat channel in a pooled table, newest message first, with an optional intro
 * cell at the end, plus an input for sending. Start binds to ChatsManager.ActiveChannel,
 * subscribes to its Added and Removed events and fills the table; OnDestroy unsubscribes. New
 * messages are inserted at the top, and the channel is marked read only while the scroll sits near
 * the beginning.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.model;

public class SideBarChannelPage : SideBarPage
{
  [SerializeField]
  private SAPooledUITable table;

  [SerializeField]
  private UILabel scopeLabel;

  [SerializeField]
  private UIInput chatInput;

  [SerializeField]
  private GameObject chatHolder;

  [SerializeField]
  private RoosterSymbol unreadRooster;

  [SerializeField]
  private IntroChatMessageItem introChatPrefab;

  /// <summary>
  /// Sentinel item appended after the real chats. The cell handler recognises it by reference and
  /// spawns the intro prefab for it instead of a chat cell.
  /// </summary>
  private ChatNotification introChat;

  private ChatsManager chatsManager;
  private ChatChannel channel;

  private SATableScalablePopulator<IChatItem> tablePopulator;

  void Awake ()
  {
    chatsManager = Session.Instance.Chat;
    table.InitGrid ();
    table.GridPanel.depth = -2;
  }

  void OnEnable ()
  {
    // Redraws each time the page is re-enabled, for example when a pop in the page stack
    // reactivates it.
    RefreshTable (true);
  }

  void Start () 
  {
    if(unreadRooster)
    {
      unreadRooster.RefreshEveryFrame = true;
      unreadRooster.SetRoosterFormula (delegate () {
        return chatsManager == null ? 0 : chatsManager.TotalNonGlobalUnreadCount;
      });
    }

    if (chatInput) 
    {
      chatInput.label.localisationExempt = true;
      chatInput.characterLimit = (int)Config.Globals.maxChatMessageLength;
      chatInput.label.text = Lang.Tran ("chat-send", "Send Chat...");
      chatInput.onValidate = CharUtils.ValidateBasicInput;
    }

    if (chatsManager == null) 
    {
      return;
    }
    
    // Detaches from any previously bound channel so the handlers are not registered twice.
    if (channel != null) {
      channel.Added -= HandleChatAdded;
      channel.Removed -= HandleChatRemoved;
    }
    
    channel = chatsManager.ActiveChannel;
    if (channel != null) {

      // Hides the input area for channels that do not allow input.
      GameObjectUtils.SetActiveIfExists (chatHolder, channel.InputAllowed ());

      channel.MarkAsRead ();
      channel.Added += HandleChatAdded;
      channel.Removed += HandleChatRemoved;

      if (scopeLabel) {
        scopeLabel.text = channel.GetChannelName ();
      }

      table.RemoveAll();

      if (channel.Scope == ChatTO.Scope.ALLIANCE)
      {
        // Runs before AddChats, which copies channel.Chats.
        UserProfile.Current.Records.InsertAllianceMotDIfRequired();
      }

      AddChats();
    }
  }

  private void AddChats()
  {
    // channel.Chats is copied and reversed so the newest message comes first. With chats A, B, C
    // the table gets C, B, A and then the intro item.
    List<IChatItem> chatData = new List<IChatItem> (channel.Chats);
    chatData.Reverse ();
    if (introChatPrefab) 
    {
      introChat = new ChatNotification();
      chatData.Add( introChat );
    }

    tablePopulator = table.Populate<IChatItem>(SATablePopulateCellHandle, chatData);
  }

  void OnDestroy ()
  {
    if (channel != null) {
      channel.Added -= HandleChatAdded;
      channel.Removed -= HandleChatRemoved;
      channel = null;
    }
  }

  void HandleChatAdded (ChatChannel channel, IChatItem chatItem)
  {
    // Unity's overloaded bool check, because the channel event can still fire after this component
    // is destroyed.
    if (!this)
    {
      return;
    }

    // The scroll position is sampled before inserting, so the decision reflects where the reader
    // was.
    bool reset = table.IsScrollNearBeginning (100);
 
    if (tablePopulator != null) {
      tablePopulator.InsertAtBeginning(chatItem);
    }

    // The channel is marked read and the table scrolled back only when the reader was near the
    // top. Otherwise the position is kept while older messages are read.
    if(reset)
    {
      channel.MarkAsRead ();
      RefreshTable (false);
    }
  }

  void HandleChatRemoved ()
  {
    if (!this)
    {
      return;
    }

    // A removal rebuilds the whole list rather than patching it.
    table.RemoveAll();
    AddChats();
    RefreshTable (true);
  }

  public void RefreshTable (bool forcedRedraw = true)
  {
    if (table != null) 
    {
      table.Refresh (forcedRedraw);
      table.ScrollToBeginning (20);
    }
  }

  void Update()
  {
    // Polling catches a reader who scrolls back to the top after messages arrived.
    if (channel != null 
      && channel.UnreadCount > 0 
      && table.IsScrollNearBeginning (100)) {
      channel.MarkAsRead ();
    }
  }

  public GameObject SATablePopulateCellHandle (SAPooledUITable table, IChatItem item, int cellIndex)
  {
    if (item == introChat ) 
    {
      IntroChatMessageItem ui = table.GetPooledInstance<IntroChatMessageItem>(introChatPrefab);
      ui.Populate (channel);
      return ui.gameObject;
    }

    return item.PopulateChatUi(table, cellIndex);
  }

  public void OnChatSubmit( )
  {
    string chatMessageInput = chatInput.value.Trim ();
    // Whitespace-only input is dropped. An empty result after ReplaceName is dropped too.
    if (chatMessageInput.Length == 0) {
      return;
    }
    chatMessageInput = PlayerInfo.ReplaceName (chatMessageInput);
    if (string.IsNullOrEmpty (chatMessageInput)) {
      return;
    }
    
    // Sends to chatsManager.ActiveChannel, which can differ from the channel bound in Start if it
    // changed afterwards.
    comms.SendChatCommand.CreateAndEnqueue (chatMessageInput, chatsManager.ActiveChannel);
    
    chatInput.isSelected = false;
    chatInput.value = string.Empty;
  }
  
  public void BackClicked()
  {
    if(pageStack && Interactable)
    {
      pageStack.PopPage();
    }
  }
}
