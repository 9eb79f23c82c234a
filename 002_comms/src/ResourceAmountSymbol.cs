/*
 * Drives one resource readout widget: an icon, a numeric label, optional counter pips, a progress
 * bar, a storage-full state and a tooltip, all for a single ResourceType. Callers either push
 * values through Set, SetCost and SetAmount, or call AutoUpdateFromProfile so profile resource,
 * storage-cap and contest events feed UpdateForAutoProfile. Amount and Cap setters raise the
 * invalidated flag, which Update consumes once per change to refresh the full label and tooltip.
 * Displayed values go through the DisplayedAmount property, which HOTween tweens by name, so every
 * label and bar refresh follows it.
 */
using System;
using System.Collections;
using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;
using Holoville.HOTween;
using UnityEngine;

public class ResourceAmountSymbol : MonoBehaviour, Symbolic
{
	public GameObject[] InternalCounters;
	public GameObject[] InternalBackgroundCounters;
	public UISprite InternalSprite;
	public UILabel InternalLabel;
	/// <summary>
	/// Shown inside VisibleWhenFull; UpdateFullLabel alternates its text between the amount and the
	/// storage-full string.
	/// </summary>
	[Tooltip("Alternate label to show when storage is full - flashes between full and the number.")]
	public UILabel InternalFullLabel;
	public GameObject VisibleWhenFull;
	public GameObject VisibleWhenNotFull;
	public GameObject CounterSpendTarget;
	public bool Auto;
	public bool DeactivateIfZero;
	public ResourceType Type;
	public UILabel CapLabel;
	public BoxCollider CapToggleCollider;
	[NonSerialized]
	public string AmountPostfix = string.Empty;
	private UserProfile autoUpdatingProfile;
	private const float fullToggleSecs = 3f;
	public bool ShowCapInValueLabel;
	public BarSymbol Bar;
	public InlineIconSymbol InlineIcon;
	public string InternalAmountPrefix = string.Empty;
	private Tweener tweener;
	public TooltipAnchor TooltipAnchor;
	public bool TooltipEnabled = true;
	public bool TooltipCTAEnabled;
	/// <summary>
	/// Last type used to build the tooltip key, so the key is rebuilt only when Type changes.
	/// </summary>
	private ResourceType? cachedResourceType;
	/// <summary>
	/// Last cap state written into the tooltip key; null forces the first pass to decide on the
	/// "-full" suffix.
	/// </summary>
	private bool? cachedCapReached;
	/// <summary>
	/// Starts true so the first Update runs UpdateFullLabel once even before any amount is set.
	/// </summary>
	private bool invalidated = true;
	private float totalTime;
	/// <summary>
	/// Amount read from the profile, shown as "profile / displayed" for shard-type templates when
	/// not Auto.
	/// </summary>
	private int _profileAmount;
	private bool profileWithAmount;
	private bool dontShowAmount;
	/// <summary>
	/// Once SetLabel has run, label refreshes re-apply setLabelText instead of any number; nothing
	/// in this class clears it.
	/// </summary>
	private bool setLabel;
	private string setLabelText;
	private int _amount;
	private int _cap;
	private int displayedAmount;
	/// <summary>
	/// Cap last written into CapLabel by SetAmount(value, cap); -1 guarantees the first call writes
	/// it.
	/// </summary>
	private int cachedCap = -1;

	public int Amount
	{
		get { return _amount; }
		private set
		{
			// Only a real change marks the widget dirty, so repeated identical updates skip the
			// full-label and tooltip pass.
			if (value != _amount)
			{
				_amount = value;
				invalidated = true;
			}
		}
	}

	public int Cap
	{
		get { return _cap; }
		private set
		{
			if (value != _cap)
			{
				_cap = value;
				invalidated = true;
			}
		}
	}

	public void OnSymbolUpdated()
	{
		// Same lookups as Awake, repeated because this callback can run before or without Awake
		// having filled them.
		if (Bar == null)
		{
			Bar = GetComponent<BarSymbol>();
		}

		if (InlineIcon == null)
		{
			InlineIcon = GetComponent<InlineIconSymbol>();
		}

		ForceSetType(Type);
	}

	private void Awake()
	{
		if (Bar == null)
		{
			Bar = GetComponent<BarSymbol>();
		}

		if (InlineIcon == null)
		{
			InlineIcon = GetComponent<InlineIconSymbol>();
		}
	}

	private void Start()
	{
		// With battle stones switched off, a plain widget is hidden entirely; one on a button
		// keeps the button but blanks its label and icon, and no other setup runs.
		if (Config.Shared.featureFlags != null && !Config.Shared.featureFlags.battleStones &&
		    Type == ResourceType.BATTLE_STONE)
		{
			ButtonSymbol button = gameObject.GetComponent<ButtonSymbol>();
			if (button == null)
			{
				gameObject.SetActive(false);
			}
			else
			{
				GameObjectUtils.SetActiveIfExists(InternalLabel, false);
				GameObjectUtils.SetActiveIfExists(InternalSprite, false);
			}

			return;
		}

		// Clamped labels are switched to shrinking so long formatted numbers fit instead of being
		// cut.
		if (InternalLabel && InternalLabel.overflowMethod == UILabel.Overflow.ClampContent)
		{
			InternalLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		}

		UpdateBar();
		ForceSetType(Type);
		// The press handler goes on the tooltip anchor when it has a collider, otherwise on the
		// cap toggle collider; only one gets it.
		if (TooltipAnchor && TooltipAnchor.GetComponent<Collider>())
		{
			TooltipAnchor.gameObject.AddComponent<ButtonSymbolMessage>().OnPressAction = OnColliderPress;
		}
		else if (CapToggleCollider)
		{
			CapToggleCollider.gameObject.AddComponent<ButtonSymbolMessage>().OnPressAction = OnColliderPress;
		}

		// Bucks tooltips lose their call to action when in-app purchases are disabled by config,
		// which resolves to false when unset.
		if (Type == ResourceType.BUCKS && ConfigUtils.Resolve(Config.Shared.feature.disableIAPs, false))
		{
			TooltipCTAEnabled = false;
		}

		if (!TooltipEnabled && TooltipAnchor)
		{
			TooltipAnchor.gameObject.SetActive(false);
		}

		if (TooltipAnchor)
		{
			TooltipAnchor.CtaEnabled = TooltipCTAEnabled;
		}

		// Widgets not already bound attach to the current session profile, so Auto widgets fill
		// themselves without a caller.
		if (autoUpdatingProfile == null && Session.Instance.Profile != null)
		{
			AutoUpdateFromProfile(Session.Instance.Profile);
		}
	}

	public void Set(ResourceType type, int amount, bool animated = false)
	{
		dontShowAmount = false;
		SetType(type);
		// The default type with a non-positive amount blanks the label rather than printing zero.
		if (Type == default(ResourceType) && amount <= 0 && InternalLabel != null)
		{
			displayedAmount = 0;
			InternalLabel.text = string.Empty;
		}
		else
		{
			SetAmount(amount, animated);
		}
	}

	public void SetCost(Resource resource, bool animated = false)
	{
		dontShowAmount = false;
		if (resource != null)
		{
			SetType(resource.type);
			SetAmount(resource.amount, animated);
		}
		else
		{
			// A null cost keeps the current type and only shows an amount of zero.
			SetAmount(0);
		}
	}

	public void SetType(ResourceType type)
	{
		if (Type != type)
		{
			ForceSetType(type);
		}
	}

	private void ForceSetType(ResourceType type)
	{
		Type = type;
		ResourceTemplate temp = ConfigUtils.GetResourceTemplateByType(type);
		// Shard templates show the profile amount beside the value unless the widget is Auto.
		profileWithAmount = temp != null && temp.isShard && !Auto;
		SetSprite(InternalSprite, type);
		// Re-reads the profile so a type change immediately shows that resource's amount and cap.
		UpdateForAutoProfile(false);
		UpdateBarColor();
		UpdateTooltip();
	}

	private void UpdateTooltip()
	{
		if (TooltipAnchor)
		{
			if (cachedResourceType == null || cachedResourceType.Value != Type)
			{
				// Key is built from the lowercased enum name, e.g. BUCKS gives "resource-bucks".
				TooltipAnchor.TooltipKey = "resource-" + Type.ToString().ToLower();
				cachedResourceType = Type;
			}

			bool capReached = IsCapReached();

			// A full store disables the call to action even if TooltipCTAEnabled is set.
			TooltipAnchor.CtaEnabled = TooltipCTAEnabled && !capReached;

			string tooltipKey;
			// The suffix is edited only when the cap state flips: "resource-bucks" becomes
			// "resource-bucks-full" when full and loses the suffix again when it drops below cap.
			if (cachedCapReached == null || cachedCapReached.Value != capReached)
			{
				tooltipKey = "-full";
				cachedCapReached = capReached;
				if (capReached)
				{
					TooltipAnchor.TooltipKey += tooltipKey;
				}
				else if (TooltipAnchor.TooltipKey.Contains(tooltipKey))
				{
					TooltipAnchor.TooltipKey = TooltipAnchor.TooltipKey.Replace(tooltipKey, string.Empty);
				}
			}

			ResourceTemplate resourceTemplate = ConfigUtils.GetResourceTemplateByType(Type);
			// Types with faction-specific portraits and icons get a faction suffix, appended only
			// once since the key is checked first.
			if (resourceTemplate != null && Session.HasProfile && resourceTemplate.factionPortrait != null
			                             && resourceTemplate.factionPortrait.Length > 0
			                             && resourceTemplate.factionResourceIcon != null
			                             && resourceTemplate.factionResourceIcon.Length > 0)
			{
				FactionConfig fc = Session.Instance.Profile.GetFactionConfig();
				// A faction config id of "autobot" selects "_A"; every other id selects "_D".
				string faction = fc.id == "autobot" ? "_A" : "_D";
				if (!TooltipAnchor.TooltipKey.Contains(faction))
				{
					TooltipAnchor.TooltipKey += faction;
				}
			}
		}
	}

	public void SetAmount(int value, int cap, bool animated = false)
	{
		// Cap is stored before the amount so SetAmount clamps against the new cap.
		Cap = cap;
		SetAmount(value, animated);
		// CapLabel is rewritten only when the cap differs from the last one written here.
		if (CapLabel != null && cachedCap != cap)
		{
			CapLabel.text = "/ " + StringUtils.AddCommasToNumber(Cap);
			cachedCap = cap;
		}
	}

	private void StopTween()
	{
		if (tweener != null)
		{
			tweener.Kill();
			tweener = null;
		}
	}

	public void SetAmount(int value, bool animated = false)
	{
		// Any running count or colour tween is stopped so it cannot overwrite the new target.
		StopTween();
		if (Cap > 0)
		{
			// With a positive cap the stored amount never exceeds it, e.g. value 120 with cap 100
			// stores 100; a cap of zero or less means unlimited.
			Amount = Mathf.Min(value, Cap);
		}
		else
		{
			Amount = value;
		}

		if (animated)
		{
			HOTween.Kill(this);
			TweenParms parms = new TweenParms();
			// HOTween animates the DisplayedAmount property by its name string, so renaming that
			// property stops the count-up.
			parms.NewProp("DisplayedAmount", Amount);
			parms.Ease(EaseType.EaseInOutQuad);
			// A visible bar flashes white during the count and then tweens back to the type
			// colour; a bar showing Color.clear is left hidden.
			if (BarColor != Color.clear)
			{
				BarColor = Color.white;
				parms.OnComplete(
					delegate(TweenEvent callbackData)
					{
						// Unity's destroyed-object check, since the tween can finish after this
						// widget is gone.
						if (this)
						{
							parms = new TweenParms();
							parms.NewProp("BarColor", GetColor(Type));
							parms.Ease(EaseType.EaseInOutQuad);
							tweener = HOTween.To(this, Config.UIConfig.resourceAnimation, parms);
						}
					});
			}

			tweener = HOTween.To(this, Config.UIConfig.resourceAnimation, parms);
			if (InternalCounters != null)
			{
				int i;
				for (i = 0; i < InternalCounters.Length; i++)
				{
					GameObject counter = InternalCounters[i];
					// When the value fits in the pips, each pip animates individually: newly
					// needed ones pop in from zero scale, surplus ones grow, fade and optionally
					// fly toward CounterSpendTarget before deactivating.
					if (value <= InternalCounters.Length)
					{
						bool activate = i < value;
						if (activate)
						{
							// A pip still mid-tween is restarted as well, so a quick
							// spend-then-gain does not leave it half faded.
							if (!counter.activeSelf || HOTween.IsTweening(counter))
							{
								counter.transform.localScale = Vector3.zero;
								counter.SetActive(true);
								TweenAlpha.Begin(counter, 0.1f, 1f);
								TweenScale.Begin(counter, 0.25f, Vector3.one);
							}
						}
						else if (counter.activeSelf)
						{
							TweenScale tsc = TweenScale.Begin(counter, 0.5f, new Vector3(3f, 3f, 1f));
							TweenAlpha.Begin(counter, 0.5f, 0f);
							if (CounterSpendTarget != null)
							{
								TweenPosition.Begin(counter, 0.5f,
									counter.transform.parent.worldToLocalMatrix.MultiplyPoint3x4(
										CounterSpendTarget.transform.position));
							}

							tsc.AddOnFinished(delegate { counter.SetActive(false); });
						}
					}
					else
					{
						// A value larger than the pip count skips the animation and sets pips
						// directly.
						UpdateCounters(value);
					}
				}
			}
		}
		else
		{
			// Without animation the display jumps straight to the new value.
			DisplayedAmount = value;
			UpdateCounters(value);
		}

		UpdateTooltip();
		UpdateStorageVisuals();
	}

	private void UpdateStorageVisuals()
	{
		// Only Auto widgets show the full state; pushed values never do.
		bool showFull = IsCapReached() && Auto;
		ShowFull(showFull);
	}

	public void ShowFull(bool isFull)
	{
		if (VisibleWhenFull)
		{
			VisibleWhenFull.SetActive(isFull);
			if (InternalFullLabel)
			{
				InternalFullLabel.text = StringUtils.AddCommasToNumber(Amount) + AmountPostfix;
			}
		}

		if (VisibleWhenNotFull)
		{
			VisibleWhenNotFull.SetActive(!isFull);
		}

		UpdateFullLabel();
	}

	private void UpdateFullLabel()
	{
		if (invalidated)
		{
			invalidated = false;
			// Runs once per Amount or Cap change. totalTime wraps at 6 seconds: under 3 shows the
			// number, otherwise the storage-full text, e.g. 5.9 plus a 0.2 frame wraps to 0.1 and
			// shows the number.
			if (VisibleWhenFull && VisibleWhenFull.activeSelf && InternalFullLabel && IsCapReached() && Auto)
			{
				totalTime += Time.deltaTime;
				totalTime %= 6f;
				if (totalTime < 3f)
				{
					InternalFullLabel.text = StringUtils.AddCommasToNumber(Amount);
				}
				else
				{
					InternalFullLabel.text = Lang.Tran("storage-full");
				}

				// The separate cap text is blanked while the full label is showing.
				if (CapLabel != null)
				{
					CapLabel.text = string.Empty;
				}
			}

			UpdateTooltip();
		}
	}

	private void Update()
	{
		UpdateFullLabel();
	}

	private bool IsCapReached()
	{
		// A cap of zero or less never counts as reached, so uncapped resources never show full.
		return Cap > 0 && Amount >= Cap;
	}

	private void UpdateCounters(int value)
	{
		if (InternalCounters != null)
		{
			bool backgroundCountersAlreadyActive = true;
			// A value beyond the pip count with a label present shows just the first pip and its
			// background, leaving the number to the label; e.g. 3 pips and value 5 activates only
			// pip 0.
			if (value > InternalCounters.Length && InternalLabel != null)
			{
				value = 1;
				backgroundCountersAlreadyActive = false;
			}

			for (int i = 0; i < InternalCounters.Length; i++)
			{
				GameObject counter = InternalCounters[i];
				// Kills any pip tween so it cannot reactivate or hide the pip after this direct
				// state is set.
				HOTween.Kill(counter);
				counter.SetActive(i < value);
				if (InternalBackgroundCounters != null && i < InternalBackgroundCounters.Length)
				{
					InternalBackgroundCounters[i].SetActive(
						backgroundCountersAlreadyActive || i < value);
				}
			}
		}
	}

	public int DisplayedAmount
	{
		get { return displayedAmount; }
		set
		{
			displayedAmount = value;
			UpdateLabelsInternal();
			UpdateBar();
			if (DeactivateIfZero)
			{
				// With DeactivateIfZero the whole widget hides at zero or below and reappears when
				// the value rises.
				gameObject.SetActive(value > 0);
			}
		}
	}

	private int ProfileAmount
	{
		get
		{
			return _profileAmount;
		}
		set
		{
			_profileAmount = value;
			UpdateLabelsInternal();
		}
	}

	private void UpdateLabelsInternal()
	{
		if (InternalLabel)
		{
			if (!setLabel)
			{
				// The number is shown only when there are no pips or the value exceeds them;
				// otherwise the pips stand in for it and the label is hidden.
				if (!dontShowAmount && (InternalCounters == null || InternalCounters.Length == 0
				                                                 || DisplayedAmount > InternalCounters.Length))
				{
					string label = StringUtils.AddCommasToNumber(displayedAmount);
					if (!profileWithAmount)
					{
						if (ShowCapInValueLabel)
						{
							label += " / " + StringUtils.AddCommasToNumber(Cap);
						}
					}
					else
					{
						// Profile amount 12 with displayed 50 renders "12 / 50" in the formatted
						// number style.
						label = StringUtils.AddCommasToNumber(_profileAmount) + " / " + label;
					}

					InternalLabel.text = InternalAmountPrefix + label + AmountPostfix;
					InternalLabel.gameObject.SetActive(true);
				}
				else if (InternalCounters.Length > 0)
				{
					InternalLabel.gameObject.SetActive(false);
				}
			}
			else
			{
				SetLabel(setLabelText);
			}
		}

		if (InlineIcon)
		{
			InlineIcon.Reposition();
		}
	}

	private void UpdateBar()
	{
		if (Bar)
		{
			// Without a cap the bar's maximum equals the value, so it shows full.
			Bar.SetValue(DisplayedAmount, Cap <= 0 ? DisplayedAmount : Cap);
		}
	}

	private void UpdateBarColor()
	{
		BarColor = GetColor(Type);
	}

	public Color BarColor
	{
		// Reports Color.clear when there is no bar, which makes the animated flash in SetAmount
		// skip itself.
		get { return Bar && Bar.InternalMainBar ? Bar.InternalMainBar.color : Color.clear; }
		set
		{
			if (Bar)
			{
				UIWidget mainBar = Bar.InternalMainBar;
				if (mainBar)
				{
					mainBar.color = value;
					// A clear colour, as from a type with no bar colour, hides the main bar
					// instead of drawing it invisible.
					if (value == Color.clear)
					{
						mainBar.gameObject.SetActive(false);
					}
					else
					{
						mainBar.gameObject.SetActive(true);
					}
				}
			}
		}
	}

	public void AutoUpdateFromProfile(UserProfile profile)
	{
		// Handlers are removed from the previous profile first so events never reach this widget
		// twice; passing null only detaches.
		if (autoUpdatingProfile != null)
		{
			autoUpdatingProfile.Resources.Changed -= AutoUpdateProfileOnResourceAmountChanged;
			if (autoUpdatingProfile.EntitiesOwner != null)
			{
				autoUpdatingProfile.EntitiesOwner.StorageCapChanged -= AutoUpdateProfileOnResourceCapChanged;
			}

			autoUpdatingProfile.Contests.StageChanged -= HandleContestStageChanged;
		}

		autoUpdatingProfile = profile;
		if (autoUpdatingProfile != null)
		{
			autoUpdatingProfile.Resources.Changed += AutoUpdateProfileOnResourceAmountChanged;
			if (autoUpdatingProfile.EntitiesOwner != null)
			{
				autoUpdatingProfile.EntitiesOwner.StorageCapChanged += AutoUpdateProfileOnResourceCapChanged;
			}

			// Stamina tracks war morale instead of a stored resource, so it listens for contest
			// stage changes and evaluates the current war state at once.
			if (Type == ResourceType.STAMINA)
			{
				autoUpdatingProfile.Contests.StageChanged += HandleContestStageChanged;
				HandleContestStageChanged(ContestType.War);
			}
			else
			{
				UpdateForAutoProfile(false);
			}
		}
	}

	private void HandleContestStageChanged(ContestType contestType)
	{
		// Profile events can still arrive after Unity destroys this widget; this check drops them.
		if (!this)
		{
			return;
		}

		if (Type == ResourceType.STAMINA && contestType == ContestType.War)
		{
			UpdateForAutoProfile(false);
		}
	}

	private void AutoUpdateProfileOnResourceCapChanged()
	{
		if (autoUpdatingProfile != null)
		{
			int newCap = autoUpdatingProfile.Resources.GetCap(Type, false);
			// SetAmount(value, cap) re-clamps the current amount to the new cap and refreshes
			// CapLabel.
			if (newCap != Cap)
			{
				SetAmount(Amount, newCap);
			}
		}
	}

	private void AutoUpdateProfileOnResourceAmountChanged(ResourceType type, int total, int delta)
	{
		if (Type == type)
		{
			// Profile changes animate; type changes and first binding do not.
			UpdateForAutoProfile(true);
		}
	}

	private void UpdateForAutoProfile(bool animated)
	{
		if (this && autoUpdatingProfile != null)
		{
			int amount;
			if (Type == ResourceType.STAMINA)
			{
				// Stamina is shown only while a war is in progress, and the widget hides
				// otherwise.
				if (autoUpdatingProfile.Contests.War is WarStageInProgress)
				{
					gameObject.SetActive(true);
					amount = autoUpdatingProfile.Contests.War.GetPlayerMorale(autoUpdatingProfile);
				}
				else
				{
					gameObject.SetActive(false);
					return;
				}
			}
			else
			{
				amount = autoUpdatingProfile.Resources.Get(Type);
			}

			ProfileAmount = amount;
			if (Auto)
			{
				bool activate = true;
				// An empty resource hides the widget when its configured visibility requirement
				// fails; with no config entry or no requirement it stays visible.
				if (amount <= 0)
				{
					ResBarVisibility visiblity = ArrayUtils.Find(Config.Globals.resBarVisibility, r => r.type == Type);
					if (visiblity != null && visiblity.requirement != null
					    && !Requirements.Eval(visiblity.requirement))
					{
						activate = false;
					}
				}

				if (activate)
				{
					gameObject.SetActive(true);
					Cap = autoUpdatingProfile.Resources.GetCap(Type, false);
					if (CapLabel != null)
					{
						CapLabel.text = "/ " + StringUtils.AddCommasToNumber(Cap);
					}

					SetAmount(amount, animated);
				}
				else
				{
					gameObject.SetActive(false);
				}

				// Visibility changes alter the row, so a parent SpreadElements is asked to lay its
				// children out again.
				SpreadElements spread = GetComponentInParent<SpreadElements>();
				if (spread)
				{
					spread.Spread();
				}
			}
		}
	}

	private void OnColliderPress(bool pressed)
	{
		// Pressing shows the cap inline only when there is a cap and no dedicated CapLabel;
		// restarting the coroutine by name resets the 5-second window.
		if (pressed && Cap > 0 && CapLabel == null)
		{
			StopCoroutine("DisplayCapTask");
			StartCoroutine("DisplayCapTask");
		}
	}

	private IEnumerator DisplayCapTask()
	{
		totalTime = 0f;
		ShowCapInValueLabel = true;
		// Reassigning the same value re-runs the label and bar refresh so the cap appears
		// immediately.
		DisplayedAmount = displayedAmount;
		yield return new WaitForSeconds(5f);

		ShowCapInValueLabel = false;
		DisplayedAmount = displayedAmount;
	}

	public void OnDestroy()
	{
		// Stops this widget's tweens and detaches profile events so nothing touches the destroyed
		// object.
		StopTween();

		if (InternalCounters != null)
		{
			for (int i = 0; i < InternalCounters.Length; i++)
			{
				HOTween.Kill(InternalCounters[i]);
			}
		}

		AutoUpdateFromProfile(null);
	}

	public static UnityAsset GetIconAsset(ResourceType type)
	{
		UnityAsset iconAsset = null;
		// Event points prefer the current live event's icon, searched in the shared config and
		// then the baked one, before falling back to the template.
		if (type == ResourceType.EVENT_POINTS)
		{
			Logger.WarnCh("UI", "Cannot get EventPoints icon through this method. Do something else.");
			PointsEvent evt = Config.LiveHandle.GetCurrentVisiblePointsEvent();
			if (evt != null && evt.pointsVisual != null && evt.pointsVisual.iconImage != null)
			{
				iconAsset = Config.Shared.GetUnityAssetById(evt.pointsVisual.iconImage.sprite)
				    ?? Config.SharedBaked.GetUnityAssetById(evt.pointsVisual.iconImage.sprite);
			}
		}

		if (iconAsset == null)
		{
			ResourceTemplate t = ConfigUtils.GetResourceTemplateByType(type);
			if (t != null)
			{
				// An empty, non-null faction icon list selects the generic icon; otherwise, when a
				// session profile exists, the icon is resolved for the player's faction.
				if (t.factionResourceIcon != null && t.factionResourceIcon.Length <= 0)
				{
					iconAsset = t.icon;
				}
				else if (Session.HasProfile)
				{
					FactionConfig fc = Session.Instance.Profile.GetFactionConfig();
					iconAsset = FactionUtils.Resolve(t.factionResourceIcon, fc);
				}
			}
		}

		return iconAsset;
	}

	public static ScalingSprite GetPortrait(ResourceType type)
	{
		ScalingSprite portraitSprite = null;
		if (type == ResourceType.EVENT_POINTS)
		{
			Logger.WarnCh("UI", "Cannot get EventPoints portrait through this method. Do something else.");
			PointsEvent evt = Config.LiveHandle.GetCurrentVisiblePointsEvent();
			if (evt != null && evt.pointsVisual != null && evt.pointsVisual.portraitImage != null)
			{
				portraitSprite = Config.Shared.GetScalingSpriteById(evt.pointsVisual.portraitImage.sprite)
				     ?? Config.SharedBaked.GetScalingSpriteById(evt.pointsVisual.portraitImage.sprite);
			}
		}

		if (portraitSprite == null)
		{
			ResourceTemplate t = ConfigUtils.GetResourceTemplateByType(type);
			if (t != null)
			{
				// Same lookup order as GetIconAsset, applied to portraits.
				if (t.factionPortrait != null && t.factionPortrait.Length <= 0)
				{
					portraitSprite = t.portrait;
				}
				else if (Session.HasProfile)
				{
					FactionConfig fc = Session.Instance.Profile.GetFactionConfig();
					portraitSprite = FactionUtils.Resolve(t.factionPortrait, fc);
				}
			}
		}

		return portraitSprite;
	}

	public static void SetSprite(UISprite sprite, ResourceType type)
	{
		if (!sprite)
		{
			return;
		}

		// Shard sprites are left as they are, so whatever a caller loaded stays.
		if (type == ResourceType.SHARD)
		{
			return;
		}

		if (type == ResourceType.EVENT_POINTS)
		{
			PointsEvent evt = Config.LiveHandle.GetCurrentVisiblePointsEvent();
			if (evt != null)
			{
				LiveConfigUtils.LoadIcon(evt.pointsVisual, sprite, false);
			}
		}
		else
		{
			UnityAsset a = GetIconAsset(type);
			if (a != null)
			{
				// The sprite is disabled when no asset resolves, rather than showing a stale icon.
				sprite.enabled = true;
				ResourceLoader.Instance.LoadInto(sprite, a, true);
			}
			else
			{
				sprite.enabled = false;
			}
		}
	}

	public static Color GetColor(ResourceType type)
	{
		Color c;
		ResourceTemplate t = ConfigUtils.GetResourceTemplateByType(type);
		// Types without a bar colour yield Color.clear, which hides the bar through BarColor.
		if (t != null && t.barColor != null)
		{
			c = StringUtils.GetColorFromHexString(t.barColor);
		}
		else
		{
			c = Color.clear;
		}

		return c;
	}

	public void SetChest(ChestReward chest)
	{
		if (InternalSprite)
		{
			if (chest != null)
			{
				InternalSprite.enabled = true;
				ResourceLoader.Instance.LoadInto(InternalSprite, Config.UIConfig.chestIcon, true);
			}
			else
			{
				InternalSprite.enabled = false;
			}
		}

		if (InternalLabel)
		{
			// Marks the label as non-numeric, so later amount updates do not overwrite the chest
			// name. A null chest shows the "No chest" text.
			SetType(ResourceType.SHARD);
			// Zeroing the displayed amount keeps pip and label logic from treating the chest as a
			// count.
			displayedAmount = 0;
			dontShowAmount = true;
			PopulateUtil.Activate(InternalLabel, chest == null
				? Lang.Tran("chest-none", "No chest")
				: ConfigUtils.GetChestName(chest.chestId_id));
		}

		GameObjectUtils.SetActiveIfExists(InternalFullLabel, false);
	}

	public void SetChest(ClientChestTemplate chest)
	{
		ChestFactionOverrides chestFaction = null;
		if (chest != null)
		{
			chestFaction = FactionUtils.CreateChestDetailsForFaction(chest);
		}

		if (InternalSprite)
		{
			if (chestFaction != null && chestFaction.icon != null)
			{
				InternalSprite.enabled = true;
				ResourceLoader.Instance.LoadInto(InternalSprite, chestFaction.icon, true);
			}
			else
			{
				InternalSprite.enabled = false;
			}
		}

		if (InternalLabel)
		{
			// The field is assigned directly, so sprite, bar colour and tooltip are not refreshed
			// for the type.
			Type = ResourceType.SHARD;
			displayedAmount = 0;
			dontShowAmount = true;
			InternalLabel.text = chestFaction == null
				? Lang.Tran("chest-none", "No chest")
				: chestFaction.name == null ? string.Empty : Lang.Tran(chestFaction.name);
		}

		// Chest displays never show the storage-full alternate label.
		GameObjectUtils.SetActiveIfExists(InternalFullLabel, false);
	}

	public void SetLabel(string str)
	{
		if (InternalLabel)
		{
			setLabel = true;
			setLabelText = str;
			PopulateUtil.Activate(InternalLabel, str);
		}
	}

	public void Hide()
	{
		GameObjectUtils.SetActiveIfExists(InternalLabel, false);
		GameObjectUtils.SetActiveIfExists(InternalSprite, false);
		// Blocks later amount updates from reactivating the label; Show does not clear it, but Set
		// and SetCost do.
		dontShowAmount = true;
	}

	public void Show()
	{
		GameObjectUtils.SetActiveIfExists(InternalLabel, true);
		GameObjectUtils.SetActiveIfExists(InternalSprite, true);
	}
}
