/*
 * Holds the thumbnail texture slot that NewsFeedButtonContainer fills and toggles.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.newsconfig;
using UnityEngine;

public class NewsFeedButton : MonoBehaviour
{
    public UITexture Thumbnail;
}
