/*
 * Fills a news story panel with header, body and call-to-action text. Each text comes from the
 * story's translation key when one exists, otherwise from its first enabled item. The action
 * button runs the item's CTA actions, or the story's when the item has none. The button is hidden
 * when neither has actions.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.newsconfig;
using System.Linq;
using UnityEngine;

public class NewsFeedStory : MonoBehaviour
{
    public LabelSymbol Labels;
    public ButtonSymbol ActionButton;

    public void Setup(com.torvinex.wolf.newsconfig.NewsFeedStory story)
    {
        // Story-level keys take priority. Item text only fills the slots whose key has no
        // translation.
        bool hasHeader = Lang.HasTran(story.headerText);
        bool hasBody = Lang.HasTran(story.bodyText);
        bool hasCTA = Lang.HasTran(story.callToActionButtonText);
        if (hasHeader) {
            Labels.SetText(Lang.Tran(story.headerText, null));
        }
        if (hasBody) {
            Labels.SetText2(Lang.Tran(story.bodyText, null));
        }
        if (hasCTA) {
            ActionButton.SetText(Lang.Tran(story.callToActionButtonText, null), addCountIconToggle:false);
        }
        // Same first-enabled rule as GetItem, but without the warning. With no enabled item, the
        // button's visibility and handler stay as they were.
        NewsFeedStoryItem item = story.items.FirstOrDefault(i => i.enabled);
        if (item != null)
        {
            if(!hasHeader) {
                Labels.SetText(item.headerText);
            }
            if(!hasBody) {
                // Item body text goes through the standard replacements. Item header text is used
                // as is.
                string body = Lang.MakeStandardReplacements(item.bodyText);
                Labels.SetText2(body);
            }
            if(ActionButton) {
                // Item actions replace the story actions; they are not merged. For example, an
                // item with zero actions falls back to the story's list.
                var ctaActions = item.ctaActions.Length > 0 ? item.ctaActions : story.ctaActions;
                var hasActions = ctaActions.Length > 0;
                if(hasActions) {
                    if (!hasCTA && !string.IsNullOrEmpty(item.callToActionButtonText))
                    {
                        ActionButton.SetText(item.callToActionButtonText, addCountIconToggle: false);
                    }
                    // Clears the named click function so only the handler below runs on click.
                    ActionButton.ClickFunctionName = null;
                    ActionButton.ResetOnClick(s => Session.Instance.Actions.Run(ctaActions));
                }
                ActionButton.gameObject.SetActive(hasActions);
            }
        }
    }
    
    public void OnActionClick()
    {
        
    }
}
