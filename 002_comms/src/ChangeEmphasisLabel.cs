/*
 * Animates a numeric UILabel toward a new value with HOTween while briefly pulsing the label's
 * color and font size. SetValue starts one tween on this component's LabelValue property. That
 * property's setter rewrites the label text on every step. SetValue also starts two three-step
 * sequences on the label itself: tint or grow in, hold, then return. The return targets are the
 * color and font size captured in Awake, so Awake must run before SetValue for the label to go
 * back to its own starting look.
 */
using UnityEngine;

public class ChangeEmphasisLabel : MonoBehaviour
{
    public UILabel TargetLabel;
    public Color HighlightColor = new Color(1.0f, 0, 0, 1.0f);

    public float EmphasisInTime = 0.5f;
    public float EmphasisHoldTime = 1.0f;
    public float EmphasisOutTime = 0.5f;
    /// <summary>
    /// Fallback only; Awake replaces it with the label's real font size whenever TargetLabel is
    /// assigned.
    /// </summary>
    private int defaultFontSize = 30;
    public int EmphasisFontSize = 50;

    private Holoville.HOTween.Tweener tweener;
    private Holoville.HOTween.Sequence colorSequence;
    private Holoville.HOTween.Sequence sizeSequence;
    private Color defaultColor;
    private float labelValue;

    /// <summary>
    /// HOTween drives this property by the name string "LabelValue" in SetValue, so renaming it
    /// silently breaks the count animation; every intermediate value is comma-formatted into the
    /// label text.
    /// </summary>
    public float LabelValue
    {
        get { return labelValue; }       
        set {
            labelValue = value;
            if (TargetLabel != null)
            {
                TargetLabel.text = StringUtils.AddCommasToNumber(labelValue);
            }
        }
    }

    private void Awake()
    {
        if(TargetLabel != null)
        {
            defaultColor = TargetLabel.color;
            defaultFontSize = TargetLabel.fontSize;
        }
    }


    /// <summary>
    /// Kills only the number tween, so a new SetValue counts on from the current LabelValue rather
    /// than competing with a running tween.
    /// </summary>
    private void StopTween()
    {
        if( tweener != null)
        {
            tweener.Kill();
            tweener = null;
        }
    }

    public void SetValue(float newValue)
    {
        if(TargetLabel != null)
        {
            StopTween();

            var tweenParms = new Holoville.HOTween.TweenParms();
            tweenParms.NewProp("LabelValue", newValue);
            tweenParms.Ease(Holoville.HOTween.EaseType.EaseOutQuad);

            // Counting lasts EmphasisInTime, the same span as the first pulse step, so the number
            // settles as the highlight peaks.
            tweener = Holoville.HOTween.HOTween.To(this, EmphasisInTime, tweenParms);

            colorSequence = new Holoville.HOTween.Sequence();
            colorSequence.Append(Holoville.HOTween.HOTween.To(TargetLabel, EmphasisInTime, new Holoville.HOTween.TweenParms().Prop("color", HighlightColor).Ease(Holoville.HOTween.EaseType.EaseOutBack)));
            // This step tweens to the value already reached, which holds the highlight steady;
            // with the defaults the whole pulse takes 0.5 + 1.0 + 0.5 = 2 seconds.
            colorSequence.Append(Holoville.HOTween.HOTween.To(TargetLabel, EmphasisHoldTime, new Holoville.HOTween.TweenParms().Prop("color", HighlightColor).Ease(Holoville.HOTween.EaseType.EaseOutBack)));
            // Returns to the color captured in Awake, not to whatever color the label had when
            // SetValue was called.
            colorSequence.Append(Holoville.HOTween.HOTween.To(TargetLabel, EmphasisOutTime, new Holoville.HOTween.TweenParms().Prop("color", defaultColor).Ease(Holoville.HOTween.EaseType.EaseOutBack)));
            colorSequence.Play();

            sizeSequence = new Holoville.HOTween.Sequence();
            sizeSequence.Append(Holoville.HOTween.HOTween.To(TargetLabel, EmphasisInTime, new Holoville.HOTween.TweenParms().Prop("fontSize", EmphasisFontSize).Ease(Holoville.HOTween.EaseType.EaseOutBack)));
            sizeSequence.Append(Holoville.HOTween.HOTween.To(TargetLabel, EmphasisHoldTime, new Holoville.HOTween.TweenParms().Prop("fontSize", EmphasisFontSize).Ease(Holoville.HOTween.EaseType.EaseOutBack)));
            sizeSequence.Append(Holoville.HOTween.HOTween.To(TargetLabel, EmphasisOutTime, new Holoville.HOTween.TweenParms().Prop("fontSize", defaultFontSize).Ease(Holoville.HOTween.EaseType.EaseOutBack)));
            sizeSequence.Play();
        }
    }

    /// <summary>
    /// Kills the two pulse sequences when this component is destroyed.
    /// </summary>
    void OnDestroy()
    {
        if(colorSequence != null)
        {
            colorSequence.Kill();
        }
        if(sizeSequence != null)
        {
            sizeSequence.Kill();
        }
    }
}
