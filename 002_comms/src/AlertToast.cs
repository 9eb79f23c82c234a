/*
 * Shows one timed text alert at a time. AddToRootUI destroys any earlier toast, creates the
 * configured prefab under the root UI, and sets the toast's text and expiry time; each frame,
 * Update destroys the toast once that time has passed.
 */
using System;
using com.torvinex.wolf.config;
using UnityEngine;


public class AlertToast : MonoBehaviour {

  public UILabel message;

  private DateTime expireTime;

  /// <summary>
  /// Holds the most recent toast. Unity's object truth test treats a toast that already expired and
  /// was destroyed as absent, so it is not destroyed twice.
  /// </summary>
  private static AlertToast lastToast;

  public static AlertToast AddToRootUI(string messageText, float seconds = 10) {
    if (lastToast) {
      Destroy(lastToast.gameObject);
    }

    var alertPrefab = ResourceLoader.Instance.LoadWithFallback(config => config.uiConfig.alertToast) as GameObject;
    var alertObj = RootUI.AddPrefab(alertPrefab);
    alertObj.transform.localPosition = new Vector3(0f, 0f, -50f);
    var alert = alertObj.GetComponent<AlertToast>();
    // Uses wall-clock time, so with the default 10 seconds the toast disappears about 10 seconds
    // later.
    alert.expireTime = DateTime.Now.AddSeconds(seconds);
    alert.message.text = messageText;
    Logger.InfoCh("UI", "AlertToast:" + messageText);
    lastToast = alert;
    return alert;
  }

  #region MonoBehaviour
  private void Update() {
    if (hasExpired()) {
      Destroy(gameObject);
    }
  }
  #endregion

  public bool hasExpired() {
    return DateTime.Now > expireTime;
  }
}
