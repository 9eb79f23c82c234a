/*
 * Sends a chosen FAQ category to where it should go and, when needed, shows it in a dialog. Show
 * checks a translated target URL, then a raw URL, then a news story, then a translated body, and
 * otherwise starts a contact task with the category id; a null category starts that task with no
 * id. Only the body case builds the dialog. It sets the category right after adding the prefab and
 * before Start runs, and Start then fills the title and body, wires the contact button and opens
 * links clicked in the body.
 */
using UnityEngine;
using System.Collections;
using com.torvinex.wolf.config;

/// <summary>
/// DialogClass for showing details about a FAQ category
/// </summary>
public class ContactUsCategoryDialog : BaseDialog
{
    private UILabel titleLbl;
    [SerializeField] private UILabel bodyLbl;
    [SerializeField] private ButtonSymbol button;
    private FaqCategory category;

    protected override void Start()
    {
        base.Start();

        if (this.category != null)
        {
            if (Dialog)
            {
                Dialog.Title = Lang.Tran(this.category.title);
            }
            // Start writes the body label without a null check and only checks it further down, so
            // an assigned category needs bodyLbl set.
            bodyLbl.PopulateText(Lang.Tran(this.category.body));
        }

        if (button)
        {
            button.OnClick += this.HandleContactClicked;
        }

        if (bodyLbl)
        {
            UIEventListener.Get(bodyLbl.gameObject).onClick = OnLabelClick;
        }
    }
    
    private void OnLabelClick(GameObject go)
    {
        if (bodyLbl)
        {
            // Opens only a link found under the last click position; a click elsewhere on the
            // label does nothing.
            var url = bodyLbl.GetUrlAtPosition(UICamera.lastWorldPosition);
            if (!string.IsNullOrEmpty(url))
            {
                Application.OpenURL(url);
            }
        }
    }

    private void HandleContactClicked(ButtonSymbol clicked)
    {
        ContactUsCommand.StartSendTask(this.category == null ? null : this.category.id);
    }
    
    public static void Show(FaqCategory category)
    {
        if (category == null)
        {
            ContactUsCommand.StartSendTask(null);
            return;
        }
        
        // A URL id is used only when it has a translation, so an untranslated id falls through to
        // the raw URL.
        if (!string.IsNullOrEmpty(category.targetUrlId) && Lang.HasTran(category.targetUrlId))
        {
            string url = Lang.TranWithoutDebug(category.targetUrlId);
            Application.OpenURL(url);
            return;
        }
        if (!string.IsNullOrEmpty(category.targetUrl))
        {
            Application.OpenURL(category.targetUrl);
            return;
        }
        if (!string.IsNullOrEmpty(category.newsFeedId))
        {
            // A story id that the news config does not resolve also falls through to the body
            // check.
            var story = Config.NewsConfig.GetStoryById(category.newsFeedId);
            if (story != null)
            {
                Session.Instance.StartCoroutine(LoadNewsTask(story));
                return;
            }
        }
        // The body must translate to non-empty text that differs from its key, and the UI config
        // must name a dialog prefab. Otherwise, or if the prefab fails to load, the contact task
        // starts.
        if (Lang.HasTran(category.body) && !string.IsNullOrEmpty(Lang.TranWithoutDebug(category.body, string.Empty)) && Lang.TranWithoutDebug(category.body, string.Empty) != category.body && Config.Shared.uiConfig.faqCategoryDialog != null)
        {
            var prefab = ResourceLoader.Instance.Load(Config.Shared.uiConfig.faqCategoryDialog);
            
            if (prefab)
            {
                var dlg = RootUI.AddDialogPrefab<ContactUsCategoryDialog>(prefab);
                if (dlg)
                {
                    dlg.category = category;
                }
                return;
            }
        }
        ContactUsCommand.StartSendTask(category.id);
    }

    private static IEnumerator LoadNewsTask(com.torvinex.wolf.newsconfig.NewsFeedStory story)
    {
        // The quick-load transition stays up through every yield of NewsFeed.Prepare and is
        // released once the alert coroutine has been started on the session.
        Transition.Lock transition = Transition.Show(TransitionType.QuickLoad);
        foreach (YieldInstruction yi in NewsFeed.Prepare())
        {
            yield return yi;
        }
        Session.Instance.StartCoroutine(NewsFeed.ShowAlertTask(story));
        transition.Release();
    }
}
