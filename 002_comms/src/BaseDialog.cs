/*
 * Base behaviour for dialogs. Transitioning in plays an open sound, fades and scales the panel in
 * using the root UI settings, and pushes a per-dialog context onto the session. Transitioning out
 * removes that context and either just hides the object or, once the dialog is closed, plays a
 * close sound, fades it out and destroys it. It also times how long the dialog was shown and sends
 * view and close analytics events tagged with a funnel page name. Sub-dialogs opened through it
 * are closed along with it.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;


public class BaseDialog : SABaseDialog, IUIActionHandler {
  private const string GRAND_OPEN_SFX = "window_grand_open";
  private const string GRAND_CLOSE_SFX = "window_grand_close";
  private const string DEFAULT_OPEN_SFX = "window_open";
  private const string DEFAULT_CLOSE_SFX = "window_close";

  private UIPanel panel;
  private bool transitionedIn = false;

  private DialogTypeContext _dialogContext = null;
  /// <summary>
  /// Created on first use and then reused, so ApplyContext and RemoveContext work on the same
  /// instance. RemoveContext does nothing if the context was never created.
  /// </summary>
  protected DialogTypeContext DialogContext {
    get {
      if (_dialogContext == null) {
        _dialogContext = new DialogTypeContext(Config.Root) {
          dialogClass = GetDialogContextClassName()
        };
      }

      return _dialogContext;
    }
  }

  public DialogContainer SubDialogs = new DialogContainer();

  protected virtual bool TrackEventsAutomatically { get { return true; } }

  public virtual bool PlaySounds { get { return true; } }
  public virtual bool HasBlurredBackground { get { return true; } }

  /// <summary>
  /// timeOpened is set while the dialog is open. CaptureTimeShownFor turns it into timeShownFor and
  /// clears it, so a second capture, such as OnDisable after Close, keeps the first duration.
  /// </summary>
  private TimeSpan? timeShownFor = null;
  private DateTime? timeOpened = null;

  protected override void Start() {
    base.Start();

    panel = GetComponent<UIPanel>();
  }

  public override void DialogShown() {
    base.DialogShown();
    if (TrackEventsAutomatically) {
      TrackEvent("app.view");
      timeShownFor = null;
      timeOpened = DateTime.Now;
    }

    AppCrashDetection.MarkAppScreen("dlg" + gameObject.name);
  }

  protected virtual void OnEnable() {
    ClearSelection();

    timeShownFor = null;
    timeOpened = DateTime.Now;
  }

  void OnDisable() {
    CaptureTimeShownFor();
  }

  private void CaptureTimeShownFor() {
    if (timeOpened.HasValue) {
      timeShownFor = DateTime.Now - timeOpened.Value;
      timeOpened = null;
    }
  }

  /// <summary>
  /// A missing dictionary becomes an empty one. A caller's dictionary is changed in place by
  /// AddTrackingParameters.
  /// </summary>
  protected void TrackEvent(string eventName, Dictionary<string, string> parameters = null) {
    if (parameters == null) {
      parameters = new Dictionary<string, string>();
    }

    AddTrackingParameters(parameters);
    Analytics.TrackEvent(eventName, parameters);
  }

  protected virtual string GetTrackingAppFunnelPage() { return GetDialogContextClassName(); }

  protected virtual void AddTrackingParameters(Dictionary<string, string> parameters) {
    var appFunnelPage = GetTrackingAppFunnelPage();
    // A funnel page the caller already set is kept, and an empty page name adds nothing.
    if (!string.IsNullOrEmpty(appFunnelPage) && !parameters.ContainsKey("app_funnel_page")) {
      parameters["app_funnel_page"] = appFunnelPage;
    }
  }

  protected virtual string GetDialogContextClassName() {
    return GetType().Name;
  }

  protected virtual void ApplyContext() {
    Session.Instance.Context.PushContext(DialogContext);
  }

  protected virtual void RemoveContext() {
    if (_dialogContext != null) {
      Session.Instance.Context.RemoveContext(_dialogContext);
    }
  }


  /// <summary>
  /// The grand sound is chosen only when a root UI exists and no dialogs are queued. Otherwise the
  /// default sound is used.
  /// </summary>
  private string GetOpenSound() {
    var soundEvent = DEFAULT_OPEN_SFX;
    if (RootUI.HasInstance() && !RootUI.Instance.HasQueuedDialogs()) {
      soundEvent = GRAND_OPEN_SFX;
    }
    return soundEvent;
  }

  private string GetCloseSound() {
    var soundEvent = DEFAULT_CLOSE_SFX;
    if (RootUI.HasInstance() && !RootUI.Instance.HasQueuedDialogs()) {
      soundEvent = GRAND_CLOSE_SFX;
    }
    return soundEvent;
  }

  protected void PlaySoundEvent(string sfxId) {
    if (PlaySounds && !string.IsNullOrEmpty(sfxId)) {
      Sound.PostEvent(sfxId);
    }
  }

  protected override void TransitionDialogIn() {
    // The open sound plays only on the first transition in, because transitionedIn is never reset.
    if (!transitionedIn) {
      PlaySoundEvent(GetOpenSound());
    }
    transitionedIn = true;

    // Slow loads are held off while the dialog appears; Update renews this each frame on
    // low-performance devices while the panel alpha is below 1.
    ResourceLoader.Instance.BlockSlowLoads(2);
    gameObject.SetActive(true);

    var panel = GetComponent<UIPanel>();
    if (panel) {
      var rootUI = RootUI.Instance;
      var fadeIn = rootUI.DialogFadeIn;

      // With no fade time, the alpha is left as it is and OnTransitionedIn is never called.
      if (fadeIn <= 0) {
        ApplyContext();
        return;
      }

      panel.alpha = 0;
      var alphaTween = TweenAlpha.Begin(panel.gameObject, fadeIn, 1);
      alphaTween.ignoreTimeScale = true;
      alphaTween.method = UITweener.Method.EaseOut;
      alphaTween.SetOnFinished(OnTransitionedIn);

      var fadeScale = rootUI.DialogFadeInScale;
      // For example, a scale of 0.9 starts the panel at 90% size and tweens it to full size over
      // the fade time. A scale of 0 or 1 skips scaling.
      if (fadeScale > 0 && fadeScale != 1) {
        panel.transform.localScale = Vector3.one * fadeScale;
        var scaleTween = TweenScale.Begin(panel.gameObject, fadeIn, Vector3.one);
        scaleTween.method = UITweener.Method.EaseOut;
      }
    }

    // Without a UIPanel the context is still pushed, but no fade happens.
    ApplyContext();
  }

  protected virtual void OnTransitionedIn() { }

  protected override void Update() {
    base.Update();

    // While this dialog is not blocking, the session's non-battle queue is popped every frame.
    if (!IsBlocking) {
      Session.Instance.Queues.PopNonBattleQueue();
    }

    if (panel && !IsClosed && panel.alpha < 1 && WolfDevice.IsLowPerformance) {
      ResourceLoader.Instance.BlockSlowLoads(2);
    }
  }

  /// <summary>
  /// The context is removed first in both branches. A dialog that is not closed is only
  /// deactivated, not destroyed. The close sound, fade and destruction happen only once IsClosed is
  /// true.
  /// </summary>
  protected override void TransitionDialogOut() {
    RemoveContext();

    if (!IsClosed) {
      gameObject.SetActive(false);
    } else {
      PlaySoundEvent(GetCloseSound());

      var panel = GetComponent<UIPanel>();
      if (panel) {
        var rootUI = RootUI.Instance;
        var fadeOut = rootUI.DialogFadeOut;
        if (fadeOut <= 0) {
          gameObject.SetActive(false);
          Destroy(gameObject);
          return;
        }

        var fadeScale = rootUI.DialogFadeOutScale;
        // For example, 0.9 shrinks the panel to 90% while it fades out. Destruction waits for the
        // alpha tween's finish callback.
        if (fadeScale > 0 && fadeScale != 1) {
          var scaleTween = TweenScale.Begin(panel.gameObject, fadeOut, Vector3.one * fadeScale);
          scaleTween.method = UITweener.Method.EaseOut;
        }
        var alphaTween = TweenAlpha.Begin(panel.gameObject, fadeOut, 0);
        alphaTween.method = UITweener.Method.EaseOut;
        alphaTween.SetOnFinished(() => { Destroy(gameObject); });
      } else {
        Destroy(gameObject);
      }

    }
  }

  protected void TrackCloseEvent() {
    var parameters = new Dictionary<string, string>();
    // Capturing here ends the timing, so the later OnDisable does not change the duration.
    // ig_time_taken is left out when no open time was recorded.
    CaptureTimeShownFor();
    if (timeShownFor.HasValue) {
      parameters["ig_time_taken"] = timeShownFor.Value.TotalSeconds.ToString();
    }
    TrackEvent("app.dialog.close", parameters);
  }

  public override void Close() {
    // The guard makes repeated calls do nothing. Sub-dialogs close before this dialog, and the
    // close event is sent after the base close.
    if (!IsClosed) {
      SubDialogs.Close();
      base.Close();
      if (TrackEventsAutomatically) {
        TrackCloseEvent();
      }
    }
  }

  /// <summary>
  /// Registers the new dialog in SubDialogs so that Close on this dialog closes it too.
  /// </summary>
  public ComponentType OpenSubDialog<ComponentType>(GameObject prefab) where ComponentType : BaseDialog {
    var dialog = RootUI.AddDialogPrefab<ComponentType>(prefab);
    SubDialogs.AddDialog(dialog);
    return dialog;
  }

  public ComponentType OpenSubDialog<ComponentType>(ComponentType componentPrefab) where ComponentType : BaseDialog {
    return OpenSubDialog<ComponentType>(componentPrefab.gameObject);
  }

  protected virtual void ClearSelection() {
    var tileWorld = TileWorld.Primary;
    if (tileWorld != null && tileWorld.Editor != null) {
      tileWorld.Editor.ClearSelection();
    }
  }

  /// <summary>
  /// An empty override, so a background click does nothing here while the Esc key closes the
  /// dialog.
  /// </summary>
  public override void CloseFromBackground() {
  }

  public override void CloseFromEscKey() {
    Close();
  }
}
