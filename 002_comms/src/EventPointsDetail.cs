/*
 * Fills an icon and a translated name label from the visual of the currently running points event,
 * once at Start. Nothing is filled in when no event is running.
 */
using com.torvinex.wolf.liveconfig;
using UnityEngine;

public class EventPointsDetail : MonoBehaviour
{
    [SerializeField]
    UISprite InternalSprite;

    [SerializeField]
    UILabel InternalLabel;

    ResourceVisual pointsVisual;

    void Start()
    {
        // Uses the running event, while EventPointsAmountSymbol uses the visible one.
        var resourceEvent = Config.LiveHandle.GetCurrentRunningPointsEvent();
        if (resourceEvent != null)
        {
            pointsVisual = resourceEvent.pointsVisual;
            LiveConfigUtils.LoadIcon(pointsVisual, InternalSprite, false);
            SetText(InternalLabel);
        }
    }

       

    /// <summary>
    /// Does nothing if the label is missing or Start found no event.
    /// </summary>
    public void SetText(UILabel label)
    {
        if (!label)
        {
            return;
        }
        if (pointsVisual != null)
        {
            label.text = Lang.Tran(pointsVisual.name);
        }
    }
}
