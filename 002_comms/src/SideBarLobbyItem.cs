/*
 * One lobby row for a chat channel. Populate binds the row to the channel's Added event and sets
 * the name, an emblem from the personal flag or else the alliance flag, and portrait or group
 * styling. Each new message re-runs UpdateChat, which shows the latest text and colours the row by
 * unread count. A reused row can be populated again, because the old channel is unsubscribed
 * first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class SideBarLobbyItem : MonoBehaviour , SATablePopulatable<ChatChannel>
{
  [SerializeField]
  private GameObject portraitChat;
  
  [SerializeField] 
  private GameObject groupChat;

  [SerializeField]
  private List<UIWidget> unreadTintWidgets;

  private Color readChannelColor;

  [SerializeField]
  private EmblemSymbol emblem;

  [SerializeField]
  private UILabel nameLbl;

  [SerializeField]
  private UILabel lastChatLbl;

  [SerializeField]
  private RoosterSymbol rooster;

  [SerializeField]
  private Color unreadMsgColor;

  [SerializeField]
  private UISprite activitySprite;

  public ChatChannel Channel { get; private set; }
  public event Action<SideBarLobbyItem> Clicked;

  void Awake()
  {
    if (nameLbl)
    {
      // The label's authored colour is kept so a row can return to it once the channel is read.
      readChannelColor = nameLbl.color;
    }

    if (rooster)
    {
      rooster.SetRoosterFormula (new RoosterDelegate (GetRoosterCount));
    }
  }

  void Start()
  {
    ButtonSymbol button = GetComponent<ButtonSymbol>();
    if(button)
    {
      // Raises Clicked with this row, so listeners can read its Channel.
      button.OnClick += delegate(ButtonSymbol obj)
      {
        if(Clicked != null)
        {
          Clicked( this );
        }
      };
    }
  }

  public void Populate (ChatChannel data)
  {
    if (Channel != null) {
      Channel.Added -= HandleAdded;
    }

    Channel = data;
    Channel.Added += HandleAdded;

    PopulateUtil.Populate (nameLbl, data.GetChannelName());

    bool hasEmblem = false;
    if (emblem)
    {
      PersonalFlag personalFlag = Channel.GetPersonalFlag();
      if(personalFlag != null)
      {
        hasEmblem = true;
        emblem.Setup( personalFlag );
        emblem.gameObject.SetActive(true);
      }
      else
      {
        AllianceFlag allianceFlag = Channel.GetAllianceFlag();
        if(allianceFlag != null)
        {
          hasEmblem = true;
          emblem.Setup( allianceFlag );
          emblem.gameObject.SetActive(true);
        }
        else
        {
          emblem.gameObject.SetActive(false);
        }
      }
    }

    // A row with an emblem uses the portrait layout, and otherwise the group layout.
    GameObjectUtils.SetActiveIfExists( portraitChat , hasEmblem );
    GameObjectUtils.SetActiveIfExists( groupChat , !hasEmblem );

    GameObjectUtils.SetActiveIfExists(activitySprite, Channel.Scope == global::com.torvinex.wolf.model.ChatTO.Scope.WHISPER);

    UpdateChat ();
  }

  void Update()
  {
    // Update activity display
    if (activitySprite && Channel.Scope == global::com.torvinex.wolf.model.ChatTO.Scope.WHISPER) {
      float secondsSinceActivity = Channel.SecondsSinceActivity();
      float[] memberLastActivityThresholdMins = Config.Shared.globals.memberLastActivityThresholdsMins;
      // The first configured threshold, in minutes, is converted to seconds. With no thresholds,
      // 300 seconds is used. With a 10-minute threshold, activity within the last 600 seconds
      // shows the sprite.
      float candidateThreshold = memberLastActivityThresholdMins.Length > 0 ? (memberLastActivityThresholdMins [0] * 60.0f) : 60.0f * 5.0f;
      activitySprite.gameObject.SetActive(secondsSinceActivity <= candidateThreshold);
    }
  }

  private void UpdateChat()
  {
    if(!lastChatLbl)
    {
      return;
    }

    int count = Channel.Chats.Count;
    if (count > 0) 
    {
      // Chats are stored oldest first, so the last entry is the newest.
      IChatItem lastMessage = Channel.Chats [count-1];
      string lastText = lastMessage.GetBasicText ();
      lastChatLbl.supportEncoding = lastMessage.CanUseBbCode();
      lastChatLbl.text = lastText;
    }
    else 
    {
      lastChatLbl.text = Lang.Tran("chat-nomessages", "No new messages");
    }

    if(nameLbl)
    {
      if(Channel.UnreadCount > 0)
      {
        nameLbl.color = unreadMsgColor;
      }
      else
      {
        nameLbl.color = readChannelColor;
      }
    }

    if (unreadTintWidgets != null) 
    {
      // Rows with unread messages tint their widgets with unreadMsgColor, and read rows reset them
      // to white.
      Color tint =  Channel.UnreadCount > 0 ? unreadMsgColor : Color.white;
      unreadTintWidgets.ForEach(w => { 
        if(w) 
        {
          w.color = tint; 
        }
      });
    }

    if(rooster)
    {
      rooster.Refresh();
    }
  }

  private int GetRoosterCount()
  {
    // Returns 0 before Populate has set a channel.
    return Channel == null ? 0 : Channel.UnreadCount;
  }

  void OnDestroy()
  {
    if (Channel != null) {
      Channel.Added -= HandleAdded;
    }
  }

  void HandleAdded (ChatChannel channel, IChatItem item)
  {
    // Guards against the event firing after this row was destroyed.
    if (this) {
      UpdateChat ();
    }
  }
}
