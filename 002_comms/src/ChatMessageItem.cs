/*
 * Shows one chat notification as a row with sender, time, message, an emblem and an optional
 * call-to-action button. Awake fills in the layout widget and click target when they are left
 * unset, Start wires the clicks, and Populate copies a notification into the widgets and re-lays
 * the row. Tapping the row opens a context overlay for another player's profile. The button runs
 * the notification's actions and logs analytics for replays.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

/// <summary>
/// Controller for simple display of a chat message in a grid of messages.
/// </summary>
public class ChatMessageItem : MonoBehaviour {

  [SerializeField] EmblemSymbol emblem;
  [SerializeField] UILabel senderLbl;
  [SerializeField] public UILabel timeLbl;
  [SerializeField] public UILabel messageLbl;
  [SerializeField] Transform hitColliderStretch;
  [SerializeField] UIWidget rootLayoutField; // If not set, will use UIWidget on this object.
  [SerializeField] ButtonSymbol ctaButton;
  [SerializeField] ChatMessageContextOverlay contextOverlayPrefab;

  ChatNotification chatNotification;

  void Awake() {
    if (!rootLayoutField) {
      rootLayoutField = GetComponent<UIWidget>();
    }
    if (!hitColliderStretch) {
      hitColliderStretch = transform; // Default to this transform.
    }
  }

  void Start() {
    if (hitColliderStretch) {
      // The click component is added at runtime to the stretch target, which Awake defaults to
      // this object.
      var clickMessageAction = hitColliderStretch.gameObject.AddComponent<ButtonSymbolMessage>();
      clickMessageAction.OnClickAction = OnClicked;
    }
    if (ctaButton) {
      ctaButton.OnClick += HandleCtaOnClick;
    }
  }

  public void Populate(ChatNotification chatNotification) {
    this.chatNotification = chatNotification;

    if (senderLbl) {
      senderLbl.text = chatNotification.SenderName;
    }

    chatNotification.PopulateTimeAgo(timeLbl);

    if (messageLbl) {
      // BBCode parsing is switched per message before the text is assigned.
      messageLbl.supportEncoding = chatNotification.CanUseBbCode();
      messageLbl.text = chatNotification.Message;
      if (messageLbl.height < messageLbl.fontSize * 2.0f) { //Hack for 1 line label size issues
        messageLbl.text += "\n";
      }
      // Recomputes the label so its size reflects the final text before the layout pass below.
      messageLbl.ProcessText();
    }

    if (emblem) {
      // Emblem source in order: the sender's own flag, then the viewer's alliance flag when the
      // active channel has alliance scope and the viewer is in an alliance; otherwise the emblem
      // is hidden.
      if (chatNotification.SenderFlag != null) {
        emblem.Setup(chatNotification.SenderFlag, chatNotification.SenderClide);
        emblem.gameObject.SetActive(true);
      } else if (Session.Instance.Chat.ActiveChannel != null && 
          Session.Instance.Chat.ActiveChannel.Scope == ChatTO.Scope.ALLIANCE && 
          UserProfile.Current.InAlliance) {
        emblem.Setup(UserProfile.Current.Alliance.Info.Flag);
        emblem.gameObject.SetActive(true);
      } else {
        emblem.gameObject.SetActive(false);
      }
    }

    if (ctaButton) {
      if (chatNotification.HasActions()) {
        string buttonText;
        // Only the first action picks the label, while a click runs all of them.
        if (chatNotification.Actions[0] is ShowReplayAction) {
          buttonText = Lang.Tran("chat-showreplay", "Show Replay");
        } else {
          buttonText = Lang.Tran("chat-show", "Show");
        }
        ctaButton.SetText(buttonText);
        ctaButton.Enable();
      } else {
        // With no actions the button is emptied and disabled rather than hidden.
        ctaButton.SetText(string.Empty);
        ctaButton.Disable();
      }
    }

    if (rootLayoutField) {
      rootLayoutField.UpdateRect();
      UIUtils.UpdateAllAnchors(gameObject);
      UIUtils.UpdateAllAnchors(gameObject);
    }
  }

  void OnClicked() {
    // Don't try to show own/system profile.
    if (chatNotification != null && !string.IsNullOrEmpty(chatNotification.SenderClide) &&
        chatNotification.SenderClide != UserProfile.Current.Clide &&
        contextOverlayPrefab) {
      var contextUi = RootUI.AddPrefab<ChatMessageContextOverlay>(contextOverlayPrefab.gameObject);
      // The overlay is anchored to the row's hit target and given the sender and the notification
      // it came from.
      contextUi.Set(hitColliderStretch, chatNotification.SenderClide, chatNotification.SrcNotificationTo);
    }
  }

  void HandleCtaOnClick(ButtonSymbol button) {
    Debug.Log("CTA");
    if (chatNotification != null && chatNotification.Actions != null) {
      Debug.Log("Actions " + chatNotification.Actions.Length);
      // Runs every action in the notification, then TrackClick logs them.
      Session.Instance.Actions.Run(chatNotification.Actions);
      TrackClick();
    }
  }

  void TrackClick() {
    // Sends one replay.shareview event per ShowReplayAction, so a notification holding two replays
    // logs two events.
    ArrayUtils.ForEach<BaseAction>(chatNotification.Actions, action => {
      if (action is ShowReplayAction) {
        Analytics.TrackEvent("replay.shareview", null);
      }
    });
  }
}
