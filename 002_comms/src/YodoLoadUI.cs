/*
 * Shows a loading percentage and animates loadSprite by stepping through its atlas's sprite list
 * every 0.03 seconds while enabled.
 */
using UnityEngine;

public class YodoLoadUI : MonoBehaviour
{
    public UILabel loadText;
    public UISprite loadSprite;
    int currentSpriteID;
    int loadSpriteLength;

    void OnEnable()
    {
        currentSpriteID = 0;
        loadSpriteLength = loadSprite.atlas.spriteList.Count;
        CancelInvoke("UpdateLoadSprite");
        InvokeRepeating("UpdateLoadSprite", 0, 0.03f);
    }

    public void setLoadText(float ratio)
    {
        // The ratio is truncated, so 0.456 shows as 45%.
        loadText.text = ((int)(ratio * 100)).ToString() + "%";
    }

    public void UpdateLoadSprite()
    {
        // Past the last index the counter wraps to 0 without changing the sprite on that tick.
        if (currentSpriteID < loadSpriteLength-1)
        {
            currentSpriteID++;
            loadSprite.spriteName = loadSprite.atlas.spriteList[currentSpriteID].name;
        }
        else
        {
            currentSpriteID = 0;
        }
    }
}
