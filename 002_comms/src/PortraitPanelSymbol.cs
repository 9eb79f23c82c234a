/*
 * Fills a UI portrait panel from many kinds of config objects: title, description, level labels, a
 * flat sprite or a 3D model, up to two costs, a faction, stars and a quantity. Each public
 * SetTemplate overload maps its source into a TemplateData struct and hands it to the private
 * SetTemplateData, which writes each field into whichever optional child widgets are assigned and
 * then raises OnSetup. Most overloads also store their source in the shared `template` field,
 * which the typed properties read back with `as`. A 3D model loads asynchronously, and static
 * helpers swap its material shaders. A snapshot pair can freeze the model into the sprite and
 * later bring it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf;
using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;
using UnityEngine;

/// <summary>
/// Title and Desc read and write text slots 0 and 1 of the required LabelSymbol, so the panel
/// cannot work without it.
/// </summary>
[RequireComponent( typeof( LabelSymbol ) )]
public class PortraitPanelSymbol : MonoBehaviour, Symbolic
{
	private const string COLOR_PROPERTY_NAME = "_Color";

	/// <summary>
	/// Main flat image. It receives sprite loads and grayscale, and it is the target of the 3D
	/// snapshot.
	/// </summary>
	[SymbolInternal]
	public UIScalingSprite ScalingSprite;
	[SymbolInternal]
	public SAUICameraWidget ThreeDimensionalPortrait;
	/// <summary>
	/// When true, the sprite stays visible while a model loads and is hidden once the model is set
	/// up. When false, the sprite is left as it is.
	/// </summary>
	[SymbolInternal]
	public bool ThreeDimensionalPortaitReplacesSprite;
	/// <summary>
	/// Shows the first cost from TemplateData. It is deactivated whenever the data carries no first
	/// cost; Cost2 does the same for the second cost.
	/// </summary>
	[SymbolInternal]
	public ResourceAmountSymbol Cost;
	[SymbolInternal]
	public ResourceAmountSymbol Cost2;
	/// <summary>
	/// If either level label is assigned, the DecideName overloads may return the upgrade path's
	/// name instead of the template's own name.
	/// </summary>
	[SymbolInternal]
	public UILabel LevelLabel;
	[SymbolInternal]
	public UILabel ShortLevelLabel;
	/// <summary>
	/// Only filled when TemplateData has an explicit quantityStr or a quantity above 1.
	/// </summary>
	[SymbolInternal]
	public UILabel XQuantity;	
	[SymbolInternal]
	public UISprite FactionIcon;
	[SymbolInternal]
	public UILabel FactionLabel;
	[SymbolInternal]
	public TroopStarComponent TroopStars;
	/// <summary>
	/// Receives both costs together as one array, which can have zero, one or two entries.
	/// </summary>
	[SymbolInternal]
	public MultiCostButton CostsButton;
    
    /// <summary>
    /// Last source object given to an overload that sets it. The combiner, chest-reward, league,
    /// troop-unlock, refill, resource and XP overloads leave it unchanged, so it can still hold an
    /// earlier object. SetTemplateData reads it to find stars and passes it to the 3D prefab's
    /// message.
    /// </summary>
    private object template;

	[SymbolInternal]
	public RoosterSymbol Rooster;
	/// <summary>
	/// Shown only by the TroopTemplate overload, and only when the troop's class has an icon;
	/// otherwise it is deactivated.
	/// </summary>
	[SymbolInternal]
	[SerializeField]
	private UISprite troopClassIcon;

	/// <summary>
	/// Each of these typed views returns null unless the last stored `template` is of that type.
	/// For example, after SetTemplate(BattleBoost) all five return null.
	/// </summary>
	public TroopTemplate TroopTemplate { get { return template as TroopTemplate; } }
	public SpellTemplate SpellTemplate { get { return template as SpellTemplate; } }
	public InAppPurchaseBundle InAppPurchaseBundle { get { return template as InAppPurchaseBundle; } }
	public TimeLimitedBundle TimeLimitedBundle { get { return template as TimeLimitedBundle; } }
	public AllianceProjectTemplate AllianceProjectTemplate { get { return template as AllianceProjectTemplate; } }
	/// <summary>
	/// Looked up with GetComponent on every access rather than cached.
	/// </summary>
	public ButtonSymbol Button { get { return GetComponent<ButtonSymbol>(); } }
	public MultiCostButton MultiButton { get { return CostsButton; } }
	/// <summary>
	/// Also fetched on each access. The Unity object bool conversion makes `labels ?` false when
	/// the component is missing or destroyed.
	/// </summary>
	private LabelSymbol labels { get { return GetComponent<LabelSymbol>(); } }

	/// <summary>
	/// Raised at the end of every SetTemplateData call. Some overloads make further changes after
	/// it fires, such as the building portrait regeneration, the troop class icon and the hidden
	/// costs in the bundle overloads.
	/// </summary>
	public event Action OnSetup;

	private void Awake()
	{
	}

	private void Update()
	{
	}

	public string Title
	{
		// Returns null instead of throwing when no LabelSymbol is attached.
		get { return labels ? labels.GetText( 0 ) : null; }
		set
		{
			if ( labels )
				labels.SetText( value, 0 );
		}
	}

	public string Desc
	{
		get { return labels ? labels.GetText( 1 ) : null; }
		set
		{
			if ( labels )
				labels.SetText( value, 1 );
		}
	}


	/// <summary>
	/// Clears the sprite name when given null. Unlike the UnityAsset overload below, it leaves the
	/// sprite's scaling mode unchanged.
	/// </summary>
	public void SetSprite( ScalingSprite scaleSprite )
	{
		if ( ScalingSprite )
		{
			if ( scaleSprite != null )
				ResourceLoader.Instance.LoadInto( ScalingSprite, scaleSprite, true, null );
			else
				ScalingSprite.spriteName = null;
		}
	}

	public void SetSprite( UnityAsset scaleSprite )
	{
		if ( ScalingSprite )
		{
			if ( scaleSprite != null )
			{
				// The mode is forced before the load, so the loaded asset is fitted into the
				// widget's bounds.
				ScalingSprite.Mode = UIScalingSprite.ScalingMode.ScaleToFit;
				ResourceLoader.Instance.LoadInto( ScalingSprite, scaleSprite, true, null );
			}
			else
				ScalingSprite.spriteName = null;
		}
	}

	/// <summary>
	/// Convenience path for overloads that only have loose values. The sprite id and bounds both
	/// come from scalingSprite, and both stay null when it is null.
	/// </summary>
	private void SetTemplateData( string id, string nameTran, string descriptionTran, int level, int powerLevel, ScalingSprite scalingSprite, Resource cost = null)
	{
		SetTemplateData( new TemplateData
		{
            id = id,
            nameId = nameTran,
			descriptionId = descriptionTran,
			level = level,
			powerLevel = powerLevel,
			spriteId = scalingSprite == null ? null : scalingSprite.sprite_id,
			spriteBounds = scalingSprite == null ? null : scalingSprite.bounds,
			costTo = cost
		} );
	}

	/// <summary>
	/// Applies one TemplateData to every assigned widget in a fixed order and raises OnSetup last.
	/// Widgets that are not assigned are skipped. Fields left at their defaults mostly clear or
	/// hide their widget; the level labels are the exception, because a level of 0 still passes the
	/// `&gt;= 0` test.
	/// </summary>
	private void SetTemplateData( TemplateData data )
	{

		// An empty id keeps the GameObject's current name rather than blanking it.
		if ( !string.IsNullOrEmpty( data.id ) )
			name = data.id;
		
		// A literal `name` takes priority over translating `nameId`.
		Title = data.name ?? Lang.Tran( data.nameId );

		if ( labels != null && labels.GetLabel( 1 ) != null )
		{
			// When no description text or key exists but a name key does, the description is
			// derived from the name key. For example, nameId "k" with no description gives Desc =
			// Lang.TranDesc("k").
			if ( string.IsNullOrEmpty( data.description ?? data.descriptionId ) && !string.IsNullOrEmpty( data.nameId ) )
			{
				Desc = Lang.TranDesc( data.nameId );
			}
			else
			{
				Desc = data.description ?? Lang.Tran( data.descriptionId );
			}
		}

		// A level of -1 leaves both level labels untouched, so they keep any earlier text. The
		// Show_PowerLevels feature switches the text from the translated level to the raw power
		// number.
		if ( LevelLabel && data.level >= 0 )
		{
			if ( !GameFeatures.Instance.Show_PowerLevels)
				LevelLabel.text = Lang.Tran( "level-n", "Level", data.level.ToString(), "Level [Level]");
			else
				LevelLabel.text = data.powerLevel.ToString();
		}

		if (ShortLevelLabel && data.level >= 0)
		{
			if (!GameFeatures.Instance.Show_PowerLevels)
				ShortLevelLabel.text = Lang.Tran("level-n-short", "Level", data.level.ToString(), "Lv [Level]");
			else
				ShortLevelLabel.text = data.powerLevel.ToString();
		}

		// Grayscale is cleared before the load and only reapplied in the load callback. This way
		// the greyed effect sits on the newly loaded image and not on the previous one.
		if ( ScalingSprite )
		{
			if(!data.greyedOut)
				UIUtils.CleanGrayscale(ScalingSprite);

			// Loads either the URL or the asset id with its bounds. The callback checks the sprite
			// again because it may have been destroyed before the load finishes.
			ResourceLoader.Instance.LoadUrlOrAssetIntoWithBounds( ScalingSprite, data.spriteUrl, data.spriteId, data.spriteBounds, true, () =>
			{
				if (ScalingSprite != null && data.greyedOut)
					UIUtils.Grayscale(ScalingSprite);
			} );
		}

		// Stars come from the explicit troop template first. Otherwise they come from the stored
		// `template` field, but only when it is a TroopUpgradePath.
		if ( TroopStars != null )
		{
			if ( data.troopTemplate != null)
			{
				TroopStars.SetTroop( data.troopTemplate, data.greyedOut );
			}
            else
            {
                TroopUpgradePath upgradePath = template as TroopUpgradePath;
                if (upgradePath != null)
                {
                    TroopStars.SetStars(upgradePath.troopStars, data.greyedOut);
                }
            }
           
		}

		// The model is reset first: it is hidden and, if the flag is set, the sprite is shown. A
		// call without a 3D portrait therefore always ends with no model visible.
		if ( ThreeDimensionalPortrait )
		{
			ThreeDimensionalPortrait.gameObject.SetActive( false );
			if ( ThreeDimensionalPortaitReplacesSprite )
				GameObjectUtils.SetActiveIfExists( ScalingSprite, true );

			if ( data.threeDimensionalPortrait != null )
			{
				// The callback runs later, possibly after another SetTemplateData call has changed
				// the panel.
				ResourceLoader.Instance.LoadAsync( data.threeDimensionalPortrait.id, prefab =>
				{
					// `this != null` uses Unity's destroyed-object check, so a panel destroyed
					// during the load does nothing.
					if ( this != null && prefab != null )
					{
						ThreeDimensionalPortrait.gameObject.SetActive( true );
						GameObject instanceObj = Instantiate(prefab as GameObject);
	                    if (instanceObj != null)
	                    {
	                        var animations = instanceObj.GetComponentsInChildren<Animation>();
	                        if (animations != null)
							{
								foreach (var a in animations)
								{
									// Greyed-out portraits get disabled animations, which freezes
									// the model's pose. AlwaysAnimate keeps enabled animations
									// running even when their renderers are culled.
									a.enabled = !data.greyedOut;
									a.cullingType = AnimationCullingType.AlwaysAnimate;
								}
							}

							// Shader swaps happen before Setup, so the widget never shows the
							// model with its original shaders.
							ApplyThreeDimensionalMaterialOverrides(instanceObj, data.greyedOut, this);

							ThreeDimensionalPortrait.Setup( instanceObj, data.threeDimensionalScale );
	                        // Allow sub-prefab to fix itself for a static portrait by listening for this message.
	                        instanceObj.BroadcastMessage("PrepareFor3DPortrait", this.template, SendMessageOptions.DontRequireReceiver);
							
							// The sprite is hidden only after the model is ready, so it covers the
							// gap while the model loads.
							if (ThreeDimensionalPortaitReplacesSprite)
								GameObjectUtils.SetActiveIfExists(ScalingSprite, false);

	                        TroopViewComponent troopView = instanceObj.GetComponent<TroopViewComponent>();
	                        if (troopView != null)
	                        {
	                            //if the form is not idle it needs to change it to idle animation 
	                            troopView.activeSubView.TriggerChangeFormAnimation(false);                            
	                        }
	                    }

					}
				} );
			}
		}

		// Hidden when there is no first cost, so an earlier cost never stays visible.
		if ( Cost != null )
		{
			if ( data.costTo != null )
			{
				Cost.gameObject.SetActive( true );
				Cost.SetCost( data.costTo, false );
			}
			else
				Cost.gameObject.SetActive( false );
		}

		if ( Cost2 != null )
		{
			if ( data.costTo2 != null )
			{
				Cost2.gameObject.SetActive( true );
				Cost2.SetCost( data.costTo2, false );
			}
			else
				Cost2.gameObject.SetActive( false );
		}

		// Only non-null costs go into the array. A template with no costs passes an empty array.
		if ( CostsButton != null )
		{
			List<Resource> resources = new List<Resource>();
			if ( data.costTo != null )
				resources.Add( data.costTo );
			if ( data.costTo2 != null )
				resources.Add( data.costTo2 );
			CostsButton.SetupCosts( resources.ToArray(), MultiCostButton.ButtonUse.Regular );
		}
			
		if ( FactionIcon || FactionLabel )
		{
			// The faction id is resolved through shared config. SetFaction hides both faction
			// widgets when the lookup yields null.
			SetFaction( Config.Shared.GetFactionConfigById( data.faction ) );
		}

		// quantityStr bypasses the count rule. Otherwise a quantity of 0 (the struct default) or 1
		// passes null. For example, 2500 is formatted by AddCommasToNumber and substituted into
		// the "x-number" text.
		if ( data.quantityStr != null )
			PopulateUtil.Activate( XQuantity, data.quantityStr );
		else 
			PopulateUtil.Activate( XQuantity, data.quantity <= 1 ? null : Lang.Tran( "x-number", "Number", StringUtils.AddCommasToNumber( data.quantity ), "x [Number]" ) );
       
		if (OnSetup != null)
			OnSetup();
    }


	//-----------------------------------------------------

	[Serializable]
	public class ShaderReplacement
	{
		/// <summary>
		/// A mapping entry: materials whose shader name matches `original`'s name get
		/// `replacement`.
		/// </summary>
		public Shader original;
		public Shader replacement;
	}

	/// <summary>
	/// Per-panel tables set in the inspector. The grayscale table is used when the portrait is
	/// greyed out and the table is non-empty; otherwise the normal table is used.
	/// </summary>
	[SerializeField]
	private ShaderReplacement[] threeDimensionalMaterialReplacements;

	[SerializeField]
	private ShaderReplacement[] threeDimensionalMaterialReplacementsGrayscale;

	/// <summary>
	/// Shared by all panels. The override materials are loaded once, on the first call to
	/// ApplyThreeDimensionalMaterialOverrides or PreloadThreeDimensionalMaterials.
	/// </summary>
	private static bool hasPreloaded = false;
	private static Material threeDimensionalGrayScaleMaterial = null;
	private static Material threeDimensionalMaterial = null;

	/// <summary>
	/// Static so that callers outside a panel can use it. Without a panel there is no name mapping,
	/// and only the config fallback material applies. Each material of each renderer first tries
	/// the name mapping, and otherwise takes the fallback material's shader. If neither a mapping
	/// nor a fallback exists, nothing is touched.
	/// </summary>
	public static void ApplyThreeDimensionalMaterialOverrides(GameObject instanceObj, bool greyscale = false, PortraitPanelSymbol portraitPanelSymbol = null)
	{
		if (!hasPreloaded)
			PreloadThreeDimensionalMaterials();

		Dictionary<string, Shader> replacementMappings = null;

		// Get local replacement materials if we have a valid portraitPanelSymbol to pull from
		if (portraitPanelSymbol != null)
		{
			ShaderReplacement[] shaderReplacements = portraitPanelSymbol.threeDimensionalMaterialReplacements;
			if (greyscale)
			{
				ShaderReplacement[] gsShaderReplacements = portraitPanelSymbol.threeDimensionalMaterialReplacementsGrayscale;
				if (gsShaderReplacements != null && gsShaderReplacements.Length > 0)
					shaderReplacements = gsShaderReplacements;
			}

			if (shaderReplacements != null && shaderReplacements.Length > 0)
				replacementMappings = shaderReplacements.ToDictionary(mr => mr.original.name, mr => mr.replacement);
		}

		// In greyscale, the grayscale material is used if it was loaded, and otherwise the normal
		// override material. Outside greyscale, only the normal override material is used.
		Material forceMaterial = (greyscale ? threeDimensionalGrayScaleMaterial : null) ?? threeDimensionalMaterial;

		if (replacementMappings != null || forceMaterial != null)
		{
			// `true` includes inactive children, so parts hidden at setup time get the replacement
			// shaders too.
			Renderer[] instanceRenderers = instanceObj.GetComponentsInChildren<Renderer>(true);
			foreach (Renderer r in instanceRenderers)
			{
				Logger.DebugCh("UI", "Checking shader for renderer ", r, "lookups", JsonFx.Json.JsonWriter.Serialize(replacementMappings));
				// Reading `materials` gives each renderer its own material instances, so changing
				// their shaders does not alter the shared material assets.
				foreach (Material m in r.materials)
				{
					Shader rs;
					if (replacementMappings != null && replacementMappings.TryGetValue(m.shader.name, out rs))
					{
						Logger.DebugCh("UI", "Replacing shaders for material ", m, "to", rs);
						m.shader = rs;
					}
					else if (forceMaterial != null && forceMaterial.shader != null)
					{
						Logger.DebugCh("UI", "Replacing shaders for material ", m, "to fallback ", forceMaterial.shader);
						m.shader = forceMaterial.shader;
					}
				}
			}
		}
	}

	/// <summary>
	/// Loads synchronously from the shared UI config. A missing config entry leaves its static
	/// field null. The flag is set even when nothing loads, so there is no retry.
	/// </summary>
	public static void PreloadThreeDimensionalMaterials()
	{
		var unityAssetThreeDimensionGrayscale = Config.Shared.uiConfig.threeDimensionalViewGreyscaleMaterial;
		if (unityAssetThreeDimensionGrayscale != null)
		{
			threeDimensionalGrayScaleMaterial = ResourceLoader.Instance.Load(unityAssetThreeDimensionGrayscale) as Material;
		}

		var unityAssetThreeDimension = Config.Shared.uiConfig.threeDimensionalViewOverrideMaterial;
		if (unityAssetThreeDimension != null)
		{
			threeDimensionalMaterial = ResourceLoader.Instance.Load(unityAssetThreeDimension) as Material;
		}

		hasPreloaded = true;
	}



	private bool threeDimensionalSnapshotted = false;

	/// <summary>
	/// Only works when both widgets exist and the model widget is active. It renders the model into
	/// a temporary RenderTexture the size of the sprite, for example 256x256 with a 16-bit depth
	/// buffer. It hands the texture to the sprite's AutoReleaseTextureSprite and swaps which widget
	/// is visible. Returns whether a snapshot was taken.
	/// </summary>
	public bool SnapshotThreeDimensionalToScalingSprite()
	{
		bool hasThreeDimensionalOpen = ThreeDimensionalPortrait && ScalingSprite && ThreeDimensionalPortrait.gameObject.activeSelf;
		if (hasThreeDimensionalOpen)
		{
			AutoReleaseTextureSprite releaser = ScalingSprite.gameObject.AddMissingComponent<AutoReleaseTextureSprite>();
			RenderTexture temp = RenderTexture.GetTemporary(ScalingSprite.width, ScalingSprite.height, 16);
			ThreeDimensionalPortrait.SnapshotToRenderTexture(temp);
			releaser.Set(temp);
			ThreeDimensionalPortrait.gameObject.SetActive(false);
			ScalingSprite.gameObject.SetActive(true);
			threeDimensionalSnapshotted = true;
		}
		return hasThreeDimensionalOpen;
	}

	/// <summary>
	/// Does nothing unless a snapshot is pending, so repeated calls are harmless. The snapshot
	/// texture is left on the sprite.
	/// </summary>
	public void RestoreThreeDimensionalFromScalingSprite()
	{
		if (threeDimensionalSnapshotted)
		{
			ThreeDimensionalPortrait.gameObject.SetActive(true);
			ScalingSprite.gameObject.SetActive(false);
			threeDimensionalSnapshotted = false;
		}
	}

	//-----------------------------------------------------

	public void SetFaction( FactionConfig faction )
	{
		// Both widgets are shown or hidden together, based on whether a faction was given.
		if ( FactionIcon || FactionLabel )
		{
			bool hasFaction = ( faction != null );
			GameObjectUtils.SetActiveIfExists( FactionIcon, hasFaction );
			GameObjectUtils.SetActiveIfExists( FactionLabel, hasFaction );
			if ( hasFaction )
			{
				if ( FactionIcon )
					ResourceLoader.Instance.LoadInto( FactionIcon, faction.icon, true );
				if ( FactionLabel )
					PopulateUtil.Populate( FactionLabel, Lang.Tran( faction.name ) );
			}
		}
	}

	/// <summary>
	/// The UnityAsset variant carries no sprite bounds and no cost.
	/// </summary>
	private void SetTemplateData( string id, string nameTran, string descriptionTran, int level, int powerLevel, UnityAsset sprite )
	{
		SetTemplateData( new TemplateData
		{
            id = id,
            nameId = nameTran,
			descriptionId = descriptionTran,
			level = level,
			powerLevel = powerLevel,
			spriteId = sprite == null ? null : sprite.id
		} );
	}

	/// <summary>
	/// The description is computed by EntityStatDisplayUtils for the technique level template
	/// matching techniqueLevel, with the troop as context. It therefore arrives as finished text
	/// rather than as a key.
	/// </summary>
	public void SetTemplate( TechniqueTemplate template, TroopTemplate troopTemplate, int techniqueLevel )
	{
		this.template = template;

		var data = new TemplateData();
		
		if (template != null)
		{
            data.id = template.id;
            data.nameId = template.name;
			data.description = EntityStatDisplayUtils.TranslateDescription(template, EntityConfigUtils.GetTechniqueLevelTemplate( template, techniqueLevel ), troopTemplate);
		
			data.SetScalingSprite(template.icon);
		}

		SetTemplateData( data );
	}

	/// <summary>
	/// TroopClass, FactionConfig, LeagueLevelConfig, CampaignGroup, CampaignNode and QuestTemplate
	/// all follow one pattern. A null template produces default data, which clears the title and
	/// sprite; the level labels still receive level 0.
	/// </summary>
	public void SetTemplate( TroopClass template )
	{
		this.template = template;
		
		var data = new TemplateData();
		
		if (template != null)
		{
            data.id = template.id;
            data.nameId = template.name;
			data.spriteId = template.icon_id;
		}

		SetTemplateData( data );
	}

	public void SetTemplate( FactionConfig template )
	{
		this.template = template;
		
		var data = new TemplateData();
		
		if (template != null)
		{
            data.id = template.id;
            data.nameId = template.name;
			data.descriptionId = template.description;
			data.spriteId = template.icon_id;
		}

		SetTemplateData( data );
	}

	public void SetTemplate( LeagueLevelConfig template )
	{
		this.template = template;
		
		var data = new TemplateData();
		
		if (template != null)
		{
            data.id = template.id;
            data.nameId = template.name;
			data.spriteId = template.icon_id;
		}
		
		SetTemplateData( data );
	}


	/// <summary>
	/// Falls back to the first shuttle entry that has a shuttle template when the building has no
	/// prefab of its own. The result is null if neither source yields one.
	/// </summary>
	private static UnityAsset ResolvePrefab( BuildingTemplate template )
	{
		var prefab = template.GetPrefab();
		if ( prefab == null && template.providesShuttles != null )
		{
			var shuttle = Array.Find( template.providesShuttles, ( x ) => x != null && x.shuttleTemplate != null );
			if ( shuttle != null && shuttle.shuttleTemplate != null )
				prefab = shuttle.shuttleTemplate.GetPrefab();
		}
		return prefab;
	}
	
	/// <summary>
	/// The building level fills both level and power. A null template sets -1, which leaves the
	/// level labels alone. The default quantity of 1 shows no count.
	/// </summary>
	public void SetTemplate( BuildingTemplate template, int quantity = 1, bool force3d = false, bool greyscale = false )
	{
		this.template = template;

		var data = new TemplateData();

		if (template != null)
		{
			data.id = template.id;
            data.nameId = DecideName(template.GetName(), template.buildingUpgradePath);
			data.descriptionId  = template.GetDescription();
			data.level  = template.level;
			data.powerLevel  = template.level;

			data.SetScalingSprite(template.uiImage);
			data.threeDimensionalPortrait = ResolvePrefab( template );
			if ( template.buildingUpgradePath != null )
			{
				data.threeDimensionalScale = template.buildingUpgradePath.ui3DPortraitScale;
			}
			
			// ElementAtOrDefault returns null past the end. A building with one cost gets a null
			// second cost, so Cost2 is hidden.
			var cost1 = template.costs.ElementAtOrDefault(0);
			data.costTo = cost1;

			var cost2 = template.costs.ElementAtOrDefault(1);
			data.costTo2 = cost2;

			data.greyedOut = greyscale;
		}
		else
		{
			data.level  = -1;
			data.powerLevel  = -1;
		}

		data.quantity = quantity;

		SetTemplateData( data );

		// Runs after SetTemplateData has started its own sprite load. When force3d is set or there
		// is no uiImage, BuildingPortraitMaker also loads a portrait into the same sprite.
		if ( ScalingSprite )
		{
			// regenerate the image?
			if (template != null && (force3d || template.uiImage == null))
			{
				BuildingPortraitMaker.LoadInto( ScalingSprite, template );
			}
		}
	}

	public void SetTemplate( TroopTemplate template, bool greyedOut = false, int techniqueLevel = -1)
	{
		this.template = template;

		var data = new TemplateData();

		if (template != null)
		{
            data.id = template.id;
            data.nameId = DecideName(template.GetName(), template.troopUpgradePath);
			data.descriptionId = template.GetDescription();
            if ( template.troopUpgradePath != null )
            {
				// When the troop class has a name, the description is replaced by one composed
				// line. That line combines the class name, the class description, the troop name
				// and the troop description.
				var tc = TroopUtils.GetTroopClass( template );
				if ( tc != null && tc.name != null )
				{
					string troopClassDescription = Lang.TranDesc( tc.name );
					data.description = Lang.Tran("troop-classDescription-line", new Dictionary<string, string>(){
						{"ClassName", Lang.Tran(tc.name)},
						{"ClassDescription", troopClassDescription},
						{"TroopName", Lang.Tran(data.nameId)},
						{"TroopDesc", Lang.Tran(data.descriptionId)},
					}, "[ClassName] -- [ClassDescription]");
					data.descriptionId = null;
				}
            }
			


			data.level  = template.level;
			// Power depends on techniqueLevel. The default -1 is passed through to TroopUtils
			// unchanged.
			data.powerLevel  = TroopUtils.GetTroopPower( template, techniqueLevel );

            // The troop identity's portrait sprite wins over the template's own portrait.
            if (template.troopUpgradePath != null && template.troopUpgradePath.troopIdentity != null && template.troopUpgradePath.troopIdentity.portraitSprite != null)
            {
				data.spriteId = template.troopUpgradePath.troopIdentity.portraitSprite_id;
			}
            else
            {
				data.SetScalingSprite(template.GetPortrait());
			}

			var cost1 = template.costs.ElementAtOrDefault(0);
			data.costTo = cost1;

			var cost2 = template.costs.ElementAtOrDefault(1);
			data.costTo2 = cost2;
			
			// Only a non-null faction sets the id. Otherwise data.faction stays null and
			// SetFaction hides the faction widgets.
			if (TroopUtils.GetTroopFaction( template ) != null)
				data.faction = TroopUtils.GetTroopFaction( template ).id;
			
			data.threeDimensionalPortrait = template.GetPrefab();
			data.troopTemplate = template;
		}

		// Set even for a null template, so a cleared panel can still be greyed.
		data.greyedOut = greyedOut;

		SetTemplateData( data );

		// The class icon is updated after SetTemplateData, so OnSetup fires before this icon
		// changes.
		bool troopClassHasIcon = template != null && TroopUtils.GetTroopClass( template ) != null && TroopUtils.GetTroopClass( template ).icon != null;
		GameObjectUtils.SetActiveIfExists( troopClassIcon, troopClassHasIcon );
		if ( troopClassHasIcon )
			ResourceLoader.Instance.LoadInto( troopClassIcon, TroopUtils.GetTroopClass( template ).icon, true );
	}

	public void SetTemplate( ICombiner playerCombiner )
	{
		// Uses the combiner's current level template, or the lowest level template of its identity
		// when none is set. Greyed means not unlocked, and the stars are dimmed when the combiner
		// is not ready to use.
		CombinerLevelTemplate levelTemplate = playerCombiner.LevelTemplate;
		CombinerIdentity identityTemplate = playerCombiner.IdentityTemplate;

		if ( levelTemplate == null )
			levelTemplate = CombinerUtils.GetLowestLevelTemplate( identityTemplate );

		// A combiner that is not unlocked is greyed.
		SetCombinerTemplateData(levelTemplate, identityTemplate, playerCombiner.UnlockStatus != Combiner.UnlockState.Unlocked, playerCombiner.ReadyToUse() );
	}

	public void SetTemplate( CombinerLevelTemplate playerCombiner, bool greyedOut = false, bool ready = true )
	{
		// A null level template does nothing and leaves the panel as it was.
		if ( playerCombiner != null )
		{
			CombinerLevelTemplate levelTemplate = playerCombiner;
			CombinerIdentity identityTemplate = playerCombiner.combiner;
			
			SetCombinerTemplateData(levelTemplate, identityTemplate, greyedOut, ready);
		}
	}

	/// <summary>
	/// No id is given, so the GameObject keeps its name. Like the other combiner paths, this does
	/// not change `template`.
	/// </summary>
	private void SetCombinerTemplateData(CombinerLevelTemplate combinerLevel, CombinerIdentity combinerIdentity, bool greyedOut, bool ready)
	{
		SetTemplateData(new TemplateData
		{
			nameId = combinerLevel.GetName(),
			descriptionId = combinerLevel.GetDescription(),
			level = combinerLevel.level,
			spriteId = combinerIdentity.portraitSprite_id,
			powerLevel = combinerLevel.offensivePower,
			threeDimensionalPortrait = combinerIdentity.detailPrefab,
			greyedOut = greyedOut
		});

		// Runs after SetTemplateData, so these stars replace any stars that method set from the
		// stored template. Dimming follows readiness, not greyedOut.
		if ( TroopStars != null )
			TroopStars.SetStars( combinerLevel.stars, !ready );
	}

	/// <summary>
	/// Spell, shop category and resource bundle all pass -1 levels, so the level labels are left
	/// alone. Only the bundle supplies a cost: its spend resource.
	/// </summary>
	public void SetTemplate( SpellTemplate template )
	{
		this.template = template;

		SetTemplateData(template == null ? null : template.id,
			template == null ? null : template.name,
			null,
			-1,
			-1,
			template == null ? null : template.uiImage);
	}

	public void SetTemplate( ShopCategory template )
	{
		this.template = template;

		SetTemplateData(template == null ? null : template.id,
			template == null ? null : template.name,
			null,
			-1,
			-1,
			template == null ? null : template.uiImage,
			null);
	}

	public void SetTemplate( ResourceBundle template )
	{
		this.template = template;

		SetTemplateData(template == null ? null : template.id,
			template == null ? null : template.name,
			null,
			-1,
			-1,
			template == null ? null : template.uiImage,
			template == null ? null : template.GetSpendResource());
	}

	public void SetTemplate( CampaignGroup template )
	{
		this.template = template;
		
		var data = new TemplateData();
		
		if (template != null)
		{
            data.id = template.id;
            data.nameId = template.name;
			data.descriptionId = template.description;
			data.spriteId = template.uiIcon_id;
		}


		SetTemplateData( data );
	}

	public void SetTemplate( CampaignNode template )
	{
		this.template = template;
		
		var data = new TemplateData();
		
		if (template != null)
		{
			data.id = template.id;
			data.nameId = template.name;
		}
		
		SetTemplateData( data );
	}

	public void SetTemplate( ClientChestTemplate template )
	{
		// Name, description and image come from the faction-specific chest details. When uiImage
		// yields no sprite id, the details' icon id is used instead.
		this.template = template;

		var data = new TemplateData();

		if ( template != null )
		{
			ChestFactionOverrides factionDetails = null;
			if ( template != null )
				factionDetails = FactionUtils.CreateChestDetailsForFaction( template );

			data.id = template.id;
			data.nameId = factionDetails.name;
			data.descriptionId = factionDetails.descr;


			data.SetScalingSprite(factionDetails.uiImage);

			if (String.IsNullOrEmpty(data.spriteId))
			{
				data.spriteId = factionDetails.icon_id;
			}

			// The cost is taken from the matching shop chest item, if one exists.
			ShopChestItem shopChestItem = template.GetShopChestItem();
			if ( shopChestItem != null )
				data.costTo = shopChestItem.cost;
		}

		SetTemplateData( data );
	}

	/// <summary>
	/// `template` stores the time-limited override when one is given, so TimeLimitedBundle returns
	/// it and InAppPurchaseBundle returns null. An override name or description that is empty falls
	/// back to the bundle's own.
	/// </summary>
	public void SetTemplateForDialog( InAppPurchaseBundle template, TimeLimitedBundle timeLimitedOverride )
	{
		this.template = timeLimitedOverride ?? (object) template;

		var data = new TemplateData();

		if ( template != null )
		{
			data.id = template.id;

			if ( timeLimitedOverride != null )
			{
				data.nameId = timeLimitedOverride.nameOverride;
				data.descriptionId = timeLimitedOverride.descriptionOverride;
			}

			// Default to the contents of the bundle template if no override title or description was specified
			if ( String.IsNullOrEmpty( data.nameId ) )
				data.nameId = template.bundleName;
			if ( String.IsNullOrEmpty( data.descriptionId ) )
				data.descriptionId = template.description;
		}
			
		// The override's dialog image wins if it is valid. Otherwise the bundle's uiImage is used.
		if ( timeLimitedOverride != null && timeLimitedOverride.bundleDialogImage.IsValid() )
		{
			data.SetLiveImage(timeLimitedOverride.bundleDialogImage);
		}
		else if (template != null && template.uiImage != null )
		{
			data.SetScalingSprite(template.uiImage);
		}


		SetTemplateData( data );
        if (template != null)
            labels.SetText3(Lang.Tran(template.description));
		// Both cost widgets are hidden after SetTemplateData shows them, and the button shows the
		// store price text for the bundle's SKU.
		if ( Cost != null )
			Cost.gameObject.SetActive( false );
		if ( Cost2 != null )
			Cost2.gameObject.SetActive( false );
		if ( CostsButton != null )
			CostsButton.SetText( WolfIAP.GetPriceStr( template.sku ) );
	}

	public void SetTemplateForShop(InAppPurchaseBundle template, TimeLimitedBundle timeLimitedOverride)
	{
		this.template = timeLimitedOverride ?? (object) template;

		var data = new TemplateData();

		if (template != null)
		{
			data.id = template.id;

			if ( timeLimitedOverride != null )
			{
				data.nameId = timeLimitedOverride.nameOverride;
				data.descriptionId = timeLimitedOverride.descriptionOverride;
			}

			// Default to the contents of the bundle template if no override title or description was specified
			if ( String.IsNullOrEmpty( data.nameId ) )
				data.nameId = template.bundleName;
			if ( String.IsNullOrEmpty( data.descriptionId ) )
				data.descriptionId = template.description;
		}

		// Image priority: the override's shop image, then the bundle's uiImage, then the
		// override's dialog image, then the bundle's button portrait. The first one present wins.
		if ( timeLimitedOverride != null && timeLimitedOverride.shopImage.IsValid() )
		{
			data.SetLiveImage(timeLimitedOverride.shopImage);
		}
		else if (template != null && template.uiImage != null)
		{
			data.SetScalingSprite(template.uiImage);
		}
		else if ( timeLimitedOverride != null && timeLimitedOverride.bundleDialogImage.IsValid() )
		{
			data.SetLiveImage(timeLimitedOverride.bundleDialogImage);
		}
		else if ( template != null && template.buttonPortrait != null )
		{
			data.SetScalingSprite(template.buttonPortrait);
		}


        SetTemplateData(data);
        if (template != null)
            labels.SetText3(Lang.Tran(data.descriptionId));
        if (Cost != null)
			Cost.gameObject.SetActive(false);
		if (Cost2 != null)
			Cost2.gameObject.SetActive(false);
		if (CostsButton != null)
			CostsButton.SetText(WolfIAP.GetPriceStr(template.sku));
	}

	public void SetTemplate( ShopChestItem template, TimeLimitedChest timeLimitedChest = null )
	{
		// Chest details are resolved before `template` is stored. A null item yields null details,
		// so the name stays empty.
		var shopChestDetails = template == null ? null : FactionUtils.CreateChestDetailsForFaction( template );

		this.template = template;

		var data = new TemplateData();
		data.level = -1;
		data.powerLevel = -1;
		if ( template != null )
		{
			data.id = template.id;
			data.costTo = template.cost;
		}
		else
		{
			data.id = null;
			data.costTo = null;
		}

		// A sale cost replaces the regular cost and takes the regular cost's resource type.
		if (timeLimitedChest != null && timeLimitedChest.saleCost != null)
		{
			data.costTo = timeLimitedChest.saleCost;
			data.costTo.type = template.cost.type;
		}


		if ( shopChestDetails != null )
			data.nameId = shopChestDetails.name;
		else
			data.nameId = null;

		
		// With no description key, SetTemplateData derives the description from the name key when
		// one is set.
		data.descriptionId = null;

		// Time-limited image overrides are tried first. The chest's own image is used only when
		// they set nothing.
		if (!SetTimeLimitedChestOverrides(timeLimitedChest, ref data))
		{
			if ( shopChestDetails != null && shopChestDetails.uiImage != null)
			{
				data.SetScalingSprite(shopChestDetails.uiImage);
			}
		}


		SetTemplateData(data);

        if (CostsButton != null)
        {
        	// A shop-points cost of exactly 0 turns the button into a claim button with no costs.
        	if (template.cost != null && template.cost.type == ResourceType.ShopPoints && template.cost.amount == 0)
			{
				CostsButton.SetupCosts(null, MultiCostButton.ButtonUse.Claim);
				CostsButton.SetText(Lang.Tran("shop-button-claim", "Claim Now"));
			}

        }
    }

	public void SetTemplate( AllianceProjectTemplate template )
	{
		this.template = template;

		// DecideName and DecideDescription fall back to the upgrade path when the project's own
		// strings are empty. The project level fills both level and power.
		SetTemplateData(template == null ? null : template.id,
			template == null ? null : DecideName(template.name, template.upgradePath),
			template == null ? null : DecideDescription(template.description, template.upgradePath),
			template == null ? -1 : template.level,
			template == null ? -1 : template.level,
			template == null ? null : template.uiImage,
			template == null ? null : template.resourceRequired);
	}

	/// <summary>
	/// Dispatches on the runtime reward type, and the first match wins. A chest reward's own
	/// quantity is multiplied by the given quantity, so 3 chests times 2 shows 6. A type that
	/// matches no branch changes nothing.
	/// </summary>
	public void SetTemplate( BaseReward template, int quantity, bool forceAmount = true )
	{
		if ( template is CurrencyReward )
			SetTemplate( (CurrencyReward) template, quantity, forceAmount );
		else if ( template is BattleBoosterReward )
			SetTemplate( (BattleBoosterReward) template, quantity );
		else if ( template is AllianceRoleReward )
			SetTemplate( (AllianceRoleReward) template );
		else if ( template is ChestReward )
			SetTemplate( (ChestReward) template, ( ( ChestReward ) template ).quantity * quantity );
		else if ( template is BuildingReward )
			SetTemplate( ( BuildingReward ) template, quantity );
		else if ( template is SwitchReward )
			SetTemplate( (SwitchReward) template );
		else if (template is TroopSparkReward)
			Logger.Error(ErrorCode.WolfConfigUnknown, "TroopSparkReward is deprecated");
		else if ( template is TroopUnlockReward )
			SetTemplate( (TroopUnlockReward) template, quantity );
		else if ( template is PlayerXPReward )
			SetTemplate( (PlayerXPReward) template, quantity );
		else if ( template is RefillStonesReward )
			SetTemplate( (RefillStonesReward) template );
		else if ( template is AllianceLeagueLevelReward )
			SetTemplate( ( AllianceLeagueLevelReward ) template );
	}

	public void SetTemplate( AllianceLeagueLevelReward template )
	{
		// Only a literal translated title is set. Every other field is default, and `template` is
		// not changed.
		var troopData = new TemplateData (); 
		troopData.name = Lang.Tran( "reward-title-leaguelevel", "League Promotion" );
		
		
		SetTemplateData( troopData );
	}
    
	public void SetTemplate( TroopUnlockReward template, int quantity )
	{
        // Logs an error and returns without touching the panel when the upgrade path or its
        // level-1 troop is missing.
        var upgradePath = template.troopUpgradePath;
        if (upgradePath == null)
        {
            Logger.Error(ErrorCode.WolfConfigUnknown, "Missing upgrade path " + template.troopUpgradePath_id);
            return;
        }

		var troop = TroopUtils.GetTroopLevel(upgradePath, 1);
        if (troop == null)
        {
			Logger.Error(ErrorCode.WolfConfigUnknown, "Missing level 1 troop for upgrade path" + template.troopUpgradePath_id);
            return;
        }
        
		var troopData = new TemplateData (){ id = upgradePath.id,
			name = Lang.Tran( upgradePath.troopIdentity.name ),
			descriptionId = upgradePath.troopIdentity.description,
			quantityStr = quantity != 0 ? quantity.ToString() : TroopUtils.GetDuplicateSparkAmount( upgradePath ).ToString()
		};
        
        troopData.SetScalingSprite(troop.troopUpgradePath.portrait);
		SetTemplateData( troopData );
	}

	public void SetTemplate( BuildingReward template, int quantity )
	{
		SetTemplate( template.building, quantity );
	}

	public void SetTemplate( CurrencyReward template, int quantity, bool forceAmount = true )
	{
		SetTemplate( template.resource, quantity, forceAmount );
	}

	public void SetTemplate( RefillStonesReward template )
	{
		// Uses fixed translation keys and borrows the stone resource's portrait.
		var data = new TemplateData()
		{
			id = "stones-refill",
			nameId = "stones-refill-title",
			descriptionId = "stones-refill-description",
		};
        var res = ConfigUtils.GetResourceTemplateByType(ResourceType.Stone);
		data.SetScalingSprite(res.portrait);
		SetTemplateData( data );
	}

	public void SetTemplate( PlayerXPReward template, int quantity )
	{
		//HACK: Its hard to find the "Player XP" data, so we just pretend it's resource template!
        Resource pretendResource = ConfigUtils.CreateResource(ResourceType.Experience, template.xp);
        // forceAmount true means the title reads as the XP amount followed by the resource name.
        SetTemplate(pretendResource, quantity, true);
    }

    

	public void SetTemplate( Resource template, int quantity, bool forceAmount )
	{
		var data = new TemplateData();
        
		if ( template != null )
		{
			// The resource type's text form serves as the id and the GameObject name.
			data.id = template.type.ToString();

			// With forceAmount, the title is literal text: the comma-formatted amount in the
			// [Number] slot and the resource name in the [Resource] slot. Without it, only the
			// name key is set and the amount is not shown.
			if ( forceAmount )
				data.name = Lang.Tran( "number-of-resource", new Dictionary<string, string>() { { "Number", StringUtils.AddCommasToNumber( template.amount ) }, { "Resource", template.type.GetName() } }, "[Number] [Resource]" );
			else
				data.nameId = template.type.GetNameId();

			data.descriptionId = template.type.GetDescId();

			// The return-on-investment type takes its icon from the current visible points event.
			// It prefers the event's icon image, then its portrait image.
			if (template.type == ResourceType.ReturnOnInvestment)
			{
				PointsEvent pointEvent = Config.LiveHandle.GetCurrentVisiblePointsEvent();

				if( pointEvent != null )
				{
					ResourceVisual pointImage = pointEvent.pointsVisual;
					if( pointImage != null )
					{
						LiveImage roiIcon = pointImage.iconImage ?? pointImage.portraitImage;
						if (roiIcon != null && roiIcon.IsValid())
						{
							data.SetLiveImage(roiIcon);
						}
					}
				}
			}

			// Each later source fills the sprite only when neither a sprite id nor a URL has been
			// set yet. The order is: the live event image, then the resource portrait, then the
			// icon asset.
			if (String.IsNullOrEmpty(data.spriteId) && String.IsNullOrEmpty(data.spriteUrl))
			{
				var portrait = ResourceAmountSymbol.GetPortrait( template.type );
				data.SetScalingSprite(portrait);
			}

			if (String.IsNullOrEmpty(data.spriteId) && String.IsNullOrEmpty(data.spriteUrl))
			{
				var asset = ResourceAmountSymbol.GetIconAsset( template.type );
				if ( asset != null )
					data.spriteId = asset.id;
			}
		}

		// Level -1 leaves the level labels untouched. The quantity only shows when it is above 1.
		data.level = -1;
		data.powerLevel = -1;
		data.quantity = quantity;

		SetTemplateData( data );
	}

	public void SetTemplate( BattleBoosterReward template, int quantity )
	{
		SetTemplate( template.boost, quantity );
	}

	public void SetTemplate( AllianceRoleReward template )
	{
		SetTemplate( template.role );
	}

	public void SetTemplate( AllianceRole template )
	{
		// The player's profile gender chooses between the role's name and description variants.
		bool female = Session.Instance.Profile.IsFemale;
		SetTemplateData(template == null ? null : template.id,
			template == null ? null : template.GetNameIdSingular(female),
			template == null ? null : template.GetDescId(female),
			-1,
			-1,
			template == null ? null : template.icon);
	}

	public void SetTemplate( ChestReward template, int quantity )
	{
		var data = new TemplateData();

		if ( template != null )
		{
			// The id comes from the chest id field, even when the chest itself is not resolved. In
			// that case the name and sprite stay empty.
			data.id = template.chestId_id;

			if ( template.chestId != null )
			{
				var chestDetails = FactionUtils.CreateChestDetailsForFaction( template.chestId );
				data.nameId = chestDetails.name;
				data.descriptionId = chestDetails.descr;

				data.SetScalingSprite(chestDetails.uiImage);
			}
		}

		
		data.quantity = quantity;
		data.level = -1;
		data.powerLevel = -1;

		SetTemplateData( data );
	}

	public void SetTemplate( BattleBoost boost, int quantity = 1 )
	{
		template = boost;

		var data = new TemplateData();

		if ( boost != null )
		{
            data.id = boost.id;
            data.nameId = boost.name;
			data.descriptionId = boost.description;
			// Rarity fills both the level and the power slot.
			data.level = boost.rarity;
			data.powerLevel = boost.rarity;

            data.SetScalingSprite(boost.uiImage);
			if (String.IsNullOrEmpty(data.spriteId))
			{
				data.spriteId = boost.image_id;
			}
			data.quantity = quantity;
		}

		SetTemplateData( data );
	}

	public void SetTemplate( SwitchReward template )
	{
		// Picks the first quest whose showSwitch equals the reward's switch. If none matches, null
		// is passed and the QuestTemplate overload clears the panel.
		SetTemplate( Config.Shared.quests.FirstOrDefault( q => q.showSwitch == template.playerSwitch ) );
	}

	public void SetTemplate( QuestTemplate template )
	{
		this.template = template;

		var data = new TemplateData();

		if (template != null)
		{
            data.id = template.id;
            data.nameId = template.name;
			data.descriptionId = template.desc;
			data.spriteId = template.icon_id;
		}

		SetTemplateData( data );
	}


    /// <summary>
    /// Returns a translation key, not text. The upgrade path's name replaces a present name only
    /// when a level label is assigned and that key has a translation. An empty name falls back to
    /// the path's name, or to null if there is no path.
    /// </summary>
    private string DecideName(string name, BuildingUpgradePath upgradePath) 
    {
        if (!string.IsNullOrEmpty(name))
        {
            if (upgradePath != null)
            {
                if (ShortLevelLabel != null || LevelLabel != null) //only want to change name to path, for specific cases
                {
                    if (Lang.HasTran(upgradePath.name))//Has name
                        return upgradePath.name; //Still return keys for later translation
                }
                return name;
            }
            return name;
        }
        if (upgradePath != null)
        {
            return upgradePath.name;
        }

        return null;
    }

    /// <summary>
    /// Same rule as the building variant, using the path's troop identity name.
    /// </summary>
    private string DecideName(string name, TroopUpgradePath upgradePath)
    {
        if (!string.IsNullOrEmpty(name))
        {
            if (upgradePath != null && upgradePath.troopIdentity != null)
            {
                if (ShortLevelLabel != null || LevelLabel != null) //only want to change name to path, for specific cases
                {
                    if (Lang.HasTran(upgradePath.troopIdentity.name))//Has name
                        return upgradePath.troopIdentity.name; //Still return keys for later translation
                }
                return name;
            }
            return name;
        }
        if (upgradePath != null && upgradePath.troopIdentity != null)
        {
            return upgradePath.troopIdentity.name;
        }

        return null;
    }

    /// <summary>
    /// The template's description wins, then the path's description, then null.
    /// </summary>
    private string DecideDescription(string description, BuildingUpgradePath upgradePath)
	{
		if ( !string.IsNullOrEmpty( description ) )
			return description;
		if ( upgradePath != null )
			return upgradePath.description;
		return null;
	}

	#region Component Access

	/// <summary>
	/// Acts on the flat sprite only; a loaded 3D model is not affected.
	/// </summary>
	public void SetGrayScale( bool gray )
	{
		if ( ScalingSprite != null )
		{
			if ( gray )
				UIUtils.Grayscale(ScalingSprite);
			else
				UIUtils.UnsetGrayscale(ScalingSprite);
		}
	}

	/// <summary>
	/// A value type. Each overload fills a local copy, and helper calls mutate that copy, which is
	/// why SetTimeLimitedChestOverrides takes it by ref. Defaults are nulls, a quantity of 0, and
	/// levels of 0 that still reach the level labels.
	/// </summary>
	internal struct TemplateData
	{
		internal string id;
		internal string nameId;
		internal string descriptionId;
		internal string name;
		internal string description;
		internal int level;
		internal string quantityStr;
		internal int quantity;
		internal string faction;
		internal int powerLevel;
		internal string spriteId;
        internal string spriteUrl;
        internal com.torvinex.wolf.config.Bounds spriteBounds;
		internal Resource costTo;
		internal Resource costTo2;
		internal UnityAsset threeDimensionalPortrait;
		internal TroopTemplate troopTemplate;
		internal float threeDimensionalScale;
		internal bool greyedOut;

		/// <summary>
		/// Leaves spriteId and spriteBounds alone when the icon has no sprite id. Callers can
		/// therefore chain fallbacks by checking for an empty spriteId afterwards.
		/// </summary>
		public void SetScalingSprite( ScalingSprite icon )
		{
			if( icon != null && !String.IsNullOrEmpty( icon.sprite_id ) )
			{
				spriteId = icon.sprite_id;
				spriteBounds = icon.bounds;
			}
		}

		public void SetLiveImage(LiveImage shopImage)
		{
			// A valid live image sets the URL, sprite id and bounds together. An invalid one
			// changes nothing.
			if( shopImage != null && shopImage.IsValid() )
			{
				spriteUrl = shopImage.url;
				spriteId = shopImage.sprite;
				spriteBounds = shopImage.bounds;
			}
		}
    }

	private bool SetTimeLimitedChestOverrides(TimeLimitedChest timeLimitedChest, ref TemplateData templateData)
	{
		if (timeLimitedChest != null)
		{
			// A faction-specific visual for the player's faction is tried first. This needs a
			// non-empty overrides list and a loaded profile, and only a valid foreground image is
			// accepted.
			if (timeLimitedChest.factionVisualOverrides.Length > 0 && Session.HasProfile)
			{
				FactionConfig faction = Session.Instance.Profile.GetFactionConfig();
				FactionVisual factionVisual = null;

				if (faction != null)
				{
					factionVisual = Array.Find(
						timeLimitedChest.factionVisualOverrides,
						x => x.faction == faction.id
					);

					if (factionVisual != null && factionVisual.foreground.IsValid())
					{
						templateData.SetLiveImage(factionVisual.foreground);
						return true;
					}
				}
			}

			// The chest's general image override is the second choice. Returns false when no image
			// was set, so the caller keeps its default image.
			if (timeLimitedChest.uiImageOverride.IsValid())
			{
				templateData.SetLiveImage(timeLimitedChest.uiImageOverride);
				return true;
			}
		}

		return false;
	}

	#endregion
}
