/*
 * Transient bubble showing one chat line. Set restarts its life, IsAlive is true while life
 * remains, and it destroys itself half a second after expiring.
 */
using UnityEngine;

public class SideSpeechBubble : MonoBehaviour
{
  [SerializeField]
  UILabel textLbl;

  float lifeLeft;

  [SerializeField]
  float LifeGiven = 3.0f;

  public void Set (IChatItem chatItem)
  {
    if (chatItem == null) {
      return;
    }
    lifeLeft = LifeGiven;
    PopulateUtil.Populate (textLbl, chatItem.GetBasicText());
  }

  void Update ()
  {
    lifeLeft -= Time.deltaTime;
    if (lifeLeft < -0.5f)
    {
      Destroy (this.gameObject);
    }
  }

  public void Kill()
  {
    Destroy (this.gameObject);
  }

  public bool IsAlive()
  {
    return lifeLeft > 0;
  }
}
