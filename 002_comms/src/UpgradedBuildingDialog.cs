/*
 * Dialog shown when a building finishes an upgrade or its first build. ShowForBuilding loads the
 * dialog prefab named in the building's info template and assigns the building. Start then
 * resolves the previous level's template and fills titles and old/new portraits. Whether a
 * previous level exists chooses between the "upgraded" and "first build" texts. Subclasses extend
 * StartPopulation and may animate a number through UpdatedValue. On close, a building-complete
 * trigger fires after a yield.
 */
using System.Collections;
using com.torvinex.wolf.config;
using UnityEngine;
using Holoville.HOTween;

public class UpgradedBuildingDialog : BaseDialog
{
    [SerializeField] protected UILabel titleLabel;
    [SerializeField] protected UILabel subTitleLabel;

    [SerializeField] private UIScalingSprite oldBuildingSprite;
    [SerializeField] private UIScalingSprite newBuildingSprite;
    [SerializeField] private PortraitPanelSymbol oldBuildingPortrait;
    [SerializeField] private PortraitPanelSymbol newBuildingPortrait;
    [SerializeField] private Entity3DPortrait old3DPortrait;
    [SerializeField] private Entity3DPortrait new3DPortrait;
    [SerializeField] protected UILabel updatedValueLabel;

    protected EntityBuilding building;
    protected BuildingTemplate thisTemplate;
    protected BuildingTemplate previousTemplate;
    /// <summary>
    /// Updated by animation events. Nothing here reads it; it is left for subclasses.
    /// </summary>
    protected int lastAnimationMarkerIndex = 0;

    protected override void Start()
    {
        base.Start();

        // The building is assigned by ShowForBuilding after the prefab is added. Without it, no
        // population or sound happens.
        if (building == null)
            return;

        thisTemplate = building.TemplateAsBuilding;
        // A null result means there is no lower level on this upgrade path, which is treated as a
        // first build.
        previousTemplate = EntityConfigUtils.FindBuildingByPathAndLevel(thisTemplate.buildingUpgradePath, thisTemplate.level - 1);

        StartPopulation();
        PlaySound();
    }

    protected virtual void StartPopulation()
    {
        UILabel usedTitleLab = GetTitleLabel();

        string name = EntityConfigUtils.GetName(thisTemplate);

        // For the hangar path, when a stored tutorial value matches, an analytics event is sent
        // once. The stored value is then set to -1 and saved so it doesn't fire again.
        if (thisTemplate.buildingUpgradePath_id.Equals("uti-hangar") && PlayerPrefs.GetInt("Events_Tutorial") == 76) {
            Yodo1.Utils.DebugColorG("update.ship");
            Analytics.TrackEvent("update.ship", string.Empty, string.Empty);

            PlayerPrefs.SetInt("Events_Tutorial", -1); 
            PlayerPrefs.Save();
        }   

        if (previousTemplate != null)
        {
            string upgTitleKey = "upgraded-" + thisTemplate.buildingUpgradePath.id;
            string upgTitleVal;
            // A per-path title translation is used when present; otherwise the generic "[name]
            // Upgraded!" text. Both are uppercased.
            if (Lang.HasTran(upgTitleKey))
            {
                upgTitleVal = Lang.Tran (upgTitleKey, "name", name).ToUpper ();
            }
            else
                upgTitleVal = Lang.Tran("upgraded-building", "name", name, "[name] Upgraded!").ToUpper();

            PopulateUtil.Populate(usedTitleLab, upgTitleVal);

            if (Dialog)
                Dialog.Title = upgTitleVal;

            var upgSubtitleKey = "upgraded-buildinglevel";
            string upgSubtitleVal = Lang.Tran (upgSubtitleKey, new System.Collections.Generic.Dictionary<string, string>() {
                { "name", name },
                { "level", StringUtils.AddCommasToNumber(thisTemplate.level) }
            }, "[name] Level [level] upgrade completed").ToUpper ();
            PopulateUtil.Populate(subTitleLabel, upgSubtitleVal);

            if (Dialog)
                Dialog.Desc = string.Empty;
        }
        else
        {
            string firstTitleKey = "upgraded-first" + thisTemplate.buildingUpgradePath.id;
            if (Lang.HasTran (firstTitleKey)) {
                PopulateUtil.Populate (usedTitleLab, Lang.Tran (firstTitleKey, "name", name));
            } else {
                //Fallback to the generic Building string
                PopulateUtil.Populate (usedTitleLab, Lang.Tran ("upgraded-firstbuilding", "name", name, "[name] Build!").ToUpper ());
            }


            var firstSubtitleKey = "upgraded-firstbuildinglevel";

            PopulateUtil.Populate(subTitleLabel, Lang.Tran (firstSubtitleKey, new System.Collections.Generic.Dictionary<string, string>() {
                { "name", name },
                { "level", StringUtils.AddCommasToNumber(thisTemplate.level) }
            }, "[name] Level [level] completed").ToUpper ());
        }

        // Old-building visuals are only filled when a previous level exists. The old sprite is
        // hidden on a first build.
        if (oldBuildingSprite)
        {
            if (previousTemplate != null)
                BuildingPortraitMaker.LoadInto(oldBuildingSprite, previousTemplate);
            else
                oldBuildingSprite.gameObject.SetActive(false);
        }

        if(oldBuildingPortrait)
        {
            if (previousTemplate != null)
                oldBuildingPortrait.SetTemplate(previousTemplate, 1, false);
        }

        if (old3DPortrait)
        {
            if (previousTemplate != null)
                old3DPortrait.Setup(previousTemplate);
        }

        if (newBuildingSprite)
        {
            BuildingPortraitMaker.LoadInto(newBuildingSprite, thisTemplate);
        }

        if (newBuildingPortrait)
        {
            newBuildingPortrait.SetTemplate(thisTemplate, 1, false);
        }

        if(new3DPortrait && thisTemplate != null)
        {
            new3DPortrait.Setup(thisTemplate);
        }
    }

    /// <summary>
    /// Escape doesn't call the base close. It sets the dialog's default animation clip to 1000×
    /// speed so it runs to its end almost at once.
    /// </summary>
    public override void CloseFromEscKey()
    {
        Animation anim = GetComponent<Animation>();
        if (anim && anim.clip != null)
        {
            anim[anim.clip.name].normalizedSpeed = 1000;
        }
    }

    public virtual void OnAnimationMarker(int markIndex)
    {
        lastAnimationMarkerIndex = markIndex;
    }

    /// <summary>
    /// Tweens the UpdatedValue property by name over one second; each step goes through its setter,
    /// which rewrites the label.
    /// </summary>
    protected void AnimateUpdatedValue(int value)
    {
        HOTween.To(this, 1f, "UpdatedValue", value);
    }

    private int _animatedUpdateValue;
    public int UpdatedValue
    {
        get
        {
            return _animatedUpdateValue;
        }
        set
        {
            _animatedUpdateValue = value;
            if (updatedValueLabel)
            {
                // Formatted with thousands separators, e.g. 12500 shows "12,500".
                updatedValueLabel.text = StringUtils.AddCommasToNumber(value);
            }
        }
    }

    public static UpgradedBuildingDialog ShowForBuilding(EntityBuilding building)
    {
        var info = EntityConfigUtils.FindInfoTemplate(building.TemplateAsBuilding);
        if (info != null)
        {
            // When no info template or prefab is found, no dialog is created and the session
            // context is invalidated.
            UnityEngine.Object prefab = ResourceLoader.Instance.Load(info.upgradedPrefab);
            if (prefab != null)
            {
                var dialog = RootUI.AddDialogPrefab<UpgradedBuildingDialog>(prefab);
                dialog.building = building;
                return dialog;
            }
        }

        // There was no upgrade dialog found. The building has changed level, but that change might not have
        // been syncronized to our in-memory state. The state will be refreshed when we come back to the castle view.
        Session.Instance.Context.InvalidateContext();
        return null;
    }
    public override void Close()
    {
        base.Close();
        // Started on the Session rather than on this closing dialog, so the coroutine isn't tied
        // to the dialog object.
        Session.Instance.StartCoroutine(WaitAndTriggerEvent());
    }
    IEnumerator WaitAndTriggerEvent()
    {
        yield return 0.5f;
        // The trigger fires only if a profile with a world is still loaded after the yield.
        if (Session.HasProfile && Session.Instance.Profile.World != null)
            Session.Instance.Profile.World.Triggers.TriggerBuildingCompleteEvent();
    }
    void PlaySound()
    {
        if (thisTemplate != null && thisTemplate.buildingUpgradePath != null)
            FactionUtils.PostSoundEvent(thisTemplate.buildingUpgradePath.onUpgradeSound, true);
        Sound.PostEvent("construction_display");
    }

    /// <summary>
    /// Prefers this dialog's own label, then the wrapping Dialog's label. It returns null if
    /// neither exists, and the populate calls receive that null.
    /// </summary>
    UILabel GetTitleLabel()
    {
        if (titleLabel != null)
            return titleLabel;
        if (Dialog != null)
            return Dialog.TitleLabel;
        return null;
    }
}
