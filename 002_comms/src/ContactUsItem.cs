/*
 * Fills one FAQ list row from a category and opens it through ContactUsCategoryDialog.Show when
 * the row's button is clicked. Populate also appends the profile's clide to server desk links as a
 * query value.
 */
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// Main components of a single FAQ entry
/// </summary>
[RequireComponent(typeof(ButtonSymbol))]
public class ContactUsItem : MonoBehaviour, SATablePopulatable<FaqCategory> 
{
    [SerializeField] private UILabel titleLbl;
    [SerializeField] private UILabel descLbl;
    [SerializeField] private UIScalingSprite image;
    private ButtonSymbol button;

    private FaqCategory category;

    void Awake()
    {
        this.button = GetComponent<ButtonSymbol>();

        if (this.button)
        {
            this.button.OnClick += HandleOnClick;
        }
    }

    public void Populate(FaqCategory data)
    {
        // Null data leaves the row as it was and keeps any earlier category.
        if(data == null)
        {
            return;
        }
        this.category = data;

        this.titleLbl.PopulateText(Lang.Tran(data.title));
        this.descLbl.PopulateText(Lang.Tran(data.desc));

        if (this.image)
        {
            ResourceLoader.Instance.LoadInto(this.image, data.image, true);
        }

        this.CheckServerDeskData();
    }

    private void HandleOnClick(ButtonSymbol clicked)
    {
        if (this.category != null)
        {
            ContactUsCategoryDialog.Show(this.category);
        }
    }

    /// <summary>
    /// Retrieves the stored clide value and adds it to the server desk link
    /// </summary>
    private void CheckServerDeskData()
    {
        // Only ids containing serverdesk whose URL is non-empty and does not yet contain clide are
        // changed, and the shared category object itself is changed. Because of this, repeated
        // Populate calls append only once. Without a profile the value is empty, giving a URL
        // ending in ?clide=.
        if (this.category.id.Contains("serverdesk") && !(string.IsNullOrEmpty(this.category.targetUrl)) && !this.category.targetUrl.Contains("clide"))
        {
            string clide = string.Empty;

            if (Session.HasProfile) 
            {
                clide = Session.Instance.Profile.Clide;
            }

            this.category.targetUrl += "?clide=" + clide;
        }
    }

}
