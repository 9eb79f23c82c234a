/*
 * ResourcePredicate checks whether a player can afford one resource amount and, when they can't,
 * fills a RequirementDialogData with the remedy that fits and shows it. Create builds the
 * ResourceRequirement template that the other methods read. AddSecondResourceIfCombinable may
 * queue extra diamond-buyable requirements; GetShortMessage names up to two of them, and Act's
 * combined purchase uses only the first. Act picks one case (storage cap too small, diamonds
 * short, battle stones, buyable with diamonds, or a plain notice), sends an insufficient-resource
 * analytics event, then shows the dialog. The dialog's callback later fills the
 * RequirementActionResult, and purchases go through TryExchangeFromPremium or
 * TryExchangeMultipleResourcesFromPremium.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf;
using com.torvinex.wolf.config;
using SimpleJson = MiniJSON.SimpleJson;

/// <summary>
/// Predicate over a single ResourceRequirement template, with optional secondary requirements that
/// change the message and the purchase offer.
/// </summary>
public class ResourcePredicate : Predicate<ResourceRequirement> {
	/// <summary>
	/// Filled only by AddSecondResourceIfCombinable; GetShortMessage reads the first two entries,
	/// Act reads only the first.
	/// </summary>
	private readonly List<ResourceRequirement> secondaryResourcesRequired = new List<ResourceRequirement>();

	public ResourcePredicate(ResourceRequirement resourceRequirement) : base(resourceRequirement) {

	}

	public static ResourcePredicate Create(Resource resource) {
		// A null resource yields a null predicate instead of throwing, so callers must check the
		// result.
		return resource == null ? null : Create(resource.type, resource.amount);
	}

	public static ResourcePredicate Create(Resource resource, int multiplier) {
		// Scales the amount before building, e.g. amount 50 with multiplier 3 gives a requirement
		// for 150.
		return resource == null ? null : Create(resource.type, resource.amount * multiplier);
	}

	public static ResourcePredicate Create(ResourceType type, int amount) {
		// The id joins the enum name, a hyphen and the amount, so equal type and amount give equal
		// ids.
		ResourceRequirement reqReq = new ResourceRequirement(Config.Root) {
			id = type + "-" + amount,
			resource = new Resource {
				type = type,
				amount = amount
			}
		};

		return new ResourcePredicate(reqReq);
	}

	/// <summary>
	/// Adds res only when both it and the template's resource would be bought with diamonds under
	/// WouldPurchaseResource; no duplicate check is made, and true tells the caller it was
	/// attached.
	/// </summary>
	public bool AddSecondResourceIfCombinable(Resource res, PlayerProfile profile) {
		if (WouldPurchaseResource(res.type, res.amount, profile) && WouldPurchaseResource(template.resource.type, template.resource.amount, profile)) {
			secondaryResourcesRequired.Add(new ResourceRequirement {
				resource = new Resource {
					type = res.type,
					amount = res.amount
				}
			});

			return true;
		}

		return false;
	}

	/// <summary>
	/// True when the type can be bought with premium, is neither battle stones nor diamonds, the
	/// player holds less than amount, and the cap is negative or above amount; the cap read is the
	/// template resource's, whatever type is passed. Example: amount 500, held 200, cap 1000 gives
	/// true; cap 400 gives false.
	/// </summary>
	private bool WouldPurchaseResource(ResourceType type, int amount, PlayerProfile profile) {
		if (ConfigUtils.CanBeTransferedFromPremium(type) && type != ResourceType.BATTLE_STONES && type != ResourceType.DIAMONDS) {
			if (amount - profile.Resources.Get(type) > 0) {
				int cap = profile.Resources.GetCap(template.resource.type, false);
				if (cap < 0 || cap > amount) {
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Any null along the context, profile, resources or template chain gives false rather than an
	/// exception.
	/// </summary>
	public override bool Evaluate(RequirementContext context) {
		return context != null && context.Profile != null && context.Profile.Resources != null && template != null && context.Profile.Resources.CanAfford(template.resource);
	}

	/// <summary>
	/// Chooses the message by how many secondary requirements exist; two or more all use the
	/// three-currency text, so entries past the second are never named.
	/// </summary>
	public override string GetShortMessage(RequirementContext context) {
		int numSecondaryResources = secondaryResourcesRequired.Count;

		switch (numSecondaryResources) {
			case 0:
				return Lang.Tran("cant-afford-1-currency", new Dictionary<string, string> {
					{"amount", StringUtils.AddCommasToNumber(template.resource.amount)},
					{"res", WolfLang.GetName(template.resource.type)},
				}, "Need [amount] [res]");
			case 1:
				return Lang.Tran("cant-afford-2-currency", new Dictionary<string, string> {
					{"amount", StringUtils.AddCommasToNumber(template.resource.amount)},
					{"res", WolfLang.GetName(template.resource.type)},
					{"amount2", StringUtils.AddCommasToNumber(secondaryResourcesRequired[0].resource.amount)},
					{"res2", WolfLang.GetName(secondaryResourcesRequired[0].resource.type)}
				}, "Need [amount] [res] and [amount2] [res2]");
			case 2:
			default:
				return Lang.Tran("cant-afford-3-currency", new Dictionary<string, string> {
					{"amount", StringUtils.AddCommasToNumber(template.resource.amount)},
					{"res", WolfLang.GetName(template.resource.type)},
					{"amount2", StringUtils.AddCommasToNumber(secondaryResourcesRequired[0].resource.amount)},
					{"res2", WolfLang.GetName(secondaryResourcesRequired[0].resource.type)},
					{"amount3", StringUtils.AddCommasToNumber(secondaryResourcesRequired[1].resource.amount)},
					{"res3", WolfLang.GetName(secondaryResourcesRequired[1].resource.type)}
				}, "Need [amount] [res], [amount2] [res2] and [amount3] [res3]");
		}
	}

	/// <summary>
	/// Each branch sets req fields and usually a custom req.Callback; the caller's callback fires
	/// from that dialog callback, except in the diamonds branch, where it fires at once. A negative
	/// cap is treated as no cap, as in WouldPurchaseResource.
	/// </summary>
	public override void Act(RequirementContext context, Action<RequirementActionResult> callback) {
		string targetId = ConfigUtils.GetId(context);
		Resource res = template.resource;
		RequirementActionResult result = new RequirementActionResult();

		int cap = context.Profile.Resources.GetCap(template.resource.type, false);

		// One tracking id serves every purchase command and the analytics event from this call;
		// without a session id it is built from the profile's id and the current UTC file time.
		string transactionTrackingId = !string.IsNullOrEmpty(Session.TransactionTrackingId)
			? Session.TransactionTrackingId
			: Session.Instance.Profile.Clide + "-" + DateTime.UtcNow.ToFileTimeUtc();

		RequirementDialogData req = new RequirementDialogData();

		// Default callback passes the untouched result; branches that never replace req.Callback,
		// such as the final notice or a cap case with no storage found, end up here.
		req.Callback = (actioned) => {
			callback(result);
		};

		// Shortfall may be zero or negative when the player already holds enough; later branches
		// test needed > 0.
		int needed = res.amount - context.Profile.Resources.Get(res.type);

		// When the required amount exceeds storage, buying can't help, e.g. cap 1000 and amount
		// 1500, so the dialog asks for a storage upgrade instead.
		if (cap >= 0 && res.amount > cap) {
			req.Title = Lang.Tran("increase-resource-storage", new Dictionary<string, string>(){
				{"ResourceName", WolfLang.GetName(res.type)}
			}, "Increase [ResourceName] Storage");

			req.Desc = Lang.Tran("need-to-upgrade-storage", new Dictionary<string, string>(){
				{"ResourceName", WolfLang.GetName(res.type)}
			}, "You need to upgrade [ResourceName] storage before you can afford.");

			req.CTA = Lang.Tran("button-ok", "OK");

			TileWorld world = context.Profile.World;
			List<BuildingTemplate> shopBuildings = new List<BuildingTemplate>();

			// Collects shop storage buildings for this resource type whose required castle level
			// is not above the player's.
			foreach (ShopCategory cat in Config.Shared.shopCategories) {
				cat.ForEachItemMeetingCondition(
					item =>
						item != null &&
						item.building != null &&
						item.building.resourceStorageAmount > 0 &&
						item.building.resourceStorageType == res.type &&
						!(world.CanBuildAnotherAtCastleLevel(item.building) > context.Profile.CastleLevel),
					item => shopBuildings.Add(item.building));
			}

			if (shopBuildings.Count > 0) {
				// Sorts by the first cost amount, highest first, with no cost counted as 0; costs
				// 300, 1000 and none become 1000, 300, none, so First() is the most expensive
				// option.
				shopBuildings.Sort((a, b) => (b.costs.FirstOrDefault() == null ? 0 : b.costs.First().amount) - (a.costs.FirstOrDefault() == null ? 0 : a.costs.First().amount));
			}

			TileEntity storage = null;
			// Keeps the placed storage of this type with the smallest capacity; the strict
			// comparison keeps the earlier building on ties, and the lambda returns true for every
			// building.
			world.Entities.ForEachTargetableBuilding(b => {
				if (b.Template is BuildingTemplate && b.TemplateAsBuilding.resourceStorageAmount > 0 && b.TemplateAsBuilding.resourceStorageType == res.type && b.TemplateAsBuilding.GetBuildingType() == BuildingType.STORAGE) {
					if (storage == null || storage.TemplateAsBuilding.resourceStorageAmount > b.TemplateAsBuilding.resourceStorageAmount) {
						storage = b.Entity;
					}
				}
				return true;
			});

			// With no such storage in the world, the dialog keeps the title, text and default
			// callback set above.
			if (storage != null) {
				req.buildingTemplate = storage.TemplateAsBuilding;
				if (req.buildingTemplate != null) {
					req.Dialog = Config.Shared.uiConfig.imageResourceRequirementDialog;
				}

				if (RequirementDialog.CanPointToWorldEntity()) {
					req.CTA = Lang.Tran("showme", "Show Me");
				}

				// On confirm, opens the store at the top shop building unless the player already
				// has as many on its upgrade path as the castle level allows; otherwise it points
				// at the existing storage.
				req.Callback = actioned => {
					if (actioned) {
						BuildingTemplate ugradable = null; // First (most expensive) item we can upgrade to
						if (shopBuildings.Any()) {
							ugradable = shopBuildings.First();
							UserProfile up = Session.Instance.Profile;
							// if maxed, don't do this.
							int currentUpgradeLevel = TileWorldUtils.CountBuildingsByUpgradePath( up.World, ugradable.buildingUpgradePath.id );
							int castleMax = ugradable.buildingUpgradePath.maximumPerCastleLevel.ElementAtClamped( up.CastleLevel );
							if( currentUpgradeLevel >= castleMax )
							{
								ugradable = null;
							}
						}

						if (ugradable != null) {
							Session.Instance.Actions.Run(new StoreDirectionAction(Config.Root) { building_id = ugradable.id });
							// Opening the store counts as failure, so the requirement is not
							// treated as met.
							result.Success = false; // Fail the action if we're going to do the upgrade
						} else {
							RequirementDialog.PointToWorldEntity(storage);
						}
					}

					// Cancelled mirrors the dialog choice in both the store and the pointing case.
					result.Cancelled = !actioned;

					callback(result);
				};
			}
		} else if (res.type == ResourceType.DIAMONDS && needed > 0 && !Config.Shared.feature.disableIAPs.Resolve(false)) {
			// This replaces req.Callback with the shop-opening callback, which never calls the
			// caller's callback.
			SetUpRequirementToBuyPremium(req, needed);
			// The caller is answered at once with the default result, before the dialog is even
			// shown.
			callback(result);
		} else if (res.type == ResourceType.BATTLE_STONES) {
			req.Dialog = Config.Shared.uiConfig.battleStoneRequirementDialog;

			req.Title = Lang.Tran("not-enough-resource", new Dictionary<string, string>(){
				{"ResourceName", WolfLang.GetName(res.type)}
			}, "Not Enough [ResourceName]");

			// Battle stones are refilled to the cap read with true, not just the shortfall: cap 10
			// and held 3 buys 7.
			int amountToBuy = context.Profile.Resources.GetCap(res.type, true) - context.Profile.Resources.Get(res.type);
			int diamondCost = ResourceCost.GetCostToBuyResource(ResourceType.BATTLE_STONES, amountToBuy);

			int numFreeBattleStonesLeft = context.Profile.profileExtraTo.freeBattleStoneTopups;
			req.FreeTopup = numFreeBattleStonesLeft > 0;

			// One free refill left shows the last-free text; more shows how many remain after this
			// one, e.g. 3 left shows 2 remaining.
			if (numFreeBattleStonesLeft == 1) {
				req.Desc = Lang.Tran("battlestonesreqs-status-lastfree", "This is your LAST FREE REFILL, go forth and destroy your enemies!");
			} else if (req.FreeTopup) {
				req.Desc = Lang.Tran("battlestonesreqs-status-free", "NumRefillsAfterThis", (numFreeBattleStonesLeft - 1).ToString(), "This refill is free, go forth and destroy your enemies! [NumRefillsAfterThis] remaining after this!");
			} else {
				req.Desc = string.Empty;
			}

			req.CTA = Lang.Tran("get-more-battlestones", "ResourceAmount", amountToBuy.ToString());

			req.ResourceCost = ConfigUtils.CreateResource(ResourceType.DIAMONDS, diamondCost);

			req.Callback = delegate(bool actioned) {
				if (actioned) {
					// A free refill enqueues its own command and succeeds without spending
					// diamonds.
					if (req.FreeTopup) {
						comms.FreeTopupCommand.CreateAndEnqueue();
						result.Success = true;
					} else {
						Resource nonPremium = ConfigUtils.CreateResource(res.type, amountToBuy);
						result.Success = TryExchangeFromPremium(context, nonPremium, diamondCost, transactionTrackingId, targetId);
					}
				} else {
					result.Cancelled = true;
				}
				callback(result);
			};
		} else if (needed > 0 && ConfigUtils.CanBeTransferedFromPremium(res.type)) {
			int secondaryNeeded = 0;
			// Only the first secondary requirement is used; if the player already holds it, the
			// single-resource offer is shown instead.
			ResourceRequirement secondResource = secondaryResourcesRequired.FirstOrDefault();
			if (secondResource != null) {
				secondaryNeeded = secondResource.resource.amount - context.Profile.Resources.Get(secondResource.resource.type);
			}

			if (secondaryNeeded > 0) {
				ActOnSecondResource(context, callback, req, res, secondResource.resource, needed, secondaryNeeded, result, transactionTrackingId, targetId);
			} else {
				req.Title = Lang.Tran("not-enough-resource", new Dictionary<string, string>(){
					{"ResourceName", WolfLang.GetName(res.type)}
				}, "Not Enough [ResourceName]");

				// Prices only the missing part, needed, not the full requirement amount.
				int diamondCost = ResourceCost.GetCostToBuyResource(res.type, needed);
				req.ResourceCost = ConfigUtils.CreateResource(ResourceType.DIAMONDS, diamondCost);

				req.Desc = Lang.Tran("buy-missing-resource-for", new Dictionary<string, string>(){
					{"ResourceName", WolfLang.GetName(res.type)},
					{"DiamondCost", diamondCost.ToString()}
				}, "Buy the missing [ResourceName] for [DiamondCost] diamonds?");

				req.CTA = Lang.Tran("button-agree-yes", "Yes");

				req.Callback = delegate(bool actioned) {
					if (actioned) {
						Resource nonPremium = ConfigUtils.CreateResource(res.type, needed);
						result.Success = TryExchangeFromPremium(context, nonPremium, diamondCost, transactionTrackingId, targetId);
					} else {
						result.Cancelled = true;
					}
					callback(result);
				};
			}
		} else {
			// Final case: nothing is missing or the shortfall can't be bought, so the dialog only
			// informs and keeps the default callback.
			if (ConfigUtils.IsShard(res.type)) {
				req.Title = Lang.Tran("not-enough-shard-resource", new Dictionary<string, string>(){
					{"ResourceName", WolfLang.GetName(res.type)}
				}, "You need more [ResourceName]");
			} else {
				req.Title = Lang.Tran("not-enough-resource", new Dictionary<string, string>(){
					{"ResourceName", WolfLang.GetName(res.type)}
				}, "Not enough [ResourceName]");
			}

			req.Desc = GetShortMessage(context);
			req.CTA = Lang.Tran("button-ok");
		}

		string ig_item_group = Analytics.GetIGGroup(context);
		// Computed in every branch for analytics, including cap cases and cases where needed is
		// zero or negative.
		int spentResourcesToGet = ResourceCost.GetCostToBuyResource(res.type, needed);
		string ig_event_name = "ig.insufficient";
		Dictionary<string, string> insufficient_data = new Dictionary<string, string>() {
			{"ig_item", targetId},
			{"ig_currency_quantity_spend", spentResourcesToGet.ToString() },
			{"ig_currency_type_spend", res.type.ToString() },
			{"ig_item_group", ig_item_group},
			{"transaction_id", transactionTrackingId}
		};
		Analytics.TrackEvent(ig_event_name, insufficient_data);

		// Shown once after a branch has set up req; all purchases and callbacks happen later
		// through req.Callback.
		RequirementDialog.Show(req);
	}

	/// <summary>
	/// Spending diamonds may need an extra confirmation; the caller gets Confirmed as success and
	/// its opposite as cancellation.
	/// </summary>
	public override void ActSuccess(RequirementContext context, Action<RequirementActionResult> callback) {
		Resource res = template.resource;
		if(res.type == ResourceType.DIAMONDS && DiamondConfirmDialog.ShouldShow(res.amount)) 
		{
			DiamondConfirmDialog diamondConfirmDLG = DiamondConfirmDialog.Show(res.amount);
			
			// If Show returns an object that tests false, no confirmation is awaited and the base
			// behaviour runs instead.
			if(diamondConfirmDLG) 
			{
				diamondConfirmDLG.Closed += (dialog) => {
					// A null callback is skipped here, unlike in Act, which calls it without
					// checking.
					if (callback != null) {
						callback(new RequirementActionResult{ Success = diamondConfirmDLG.Confirmed, Cancelled = !diamondConfirmDLG.Confirmed });
					}
				};
			}
			else 
			{
				base.ActSuccess(context, callback);
			}
		} 
		else 
		{
			base.ActSuccess(context, callback);
		}
	}

	/// <summary>
	/// Handles a shortfall in two resources: storage remedy for the second resource when its cap is
	/// too small, otherwise one combined diamond purchase; the first resource's cap was already
	/// cleared in Act.
	/// </summary>
	private void ActOnSecondResource(RequirementContext context, Action<RequirementActionResult> callback, RequirementDialogData req, Resource firstResource, Resource secondResource, int needed, int secondaryNeeded, RequirementActionResult result, string transactionTrackingId, string itemId) {
		int cap = context.Profile.Resources.GetCap(secondResource.type, false);
		// Same cap rule as Act, applied to the second resource: a negative cap means no cap.
		if (cap >= 0 && secondResource.amount > cap) {
			req.Title = Lang.Tran("increase-resource-storage", new Dictionary<string, string>(){
				{"ResourceName", WolfLang.GetName(secondResource.type)}
			}, "Increase [ResourceName] Storage");

			req.Desc = Lang.Tran("need-to-upgrade-storage", new Dictionary<string, string>(){
				{"ResourceName", WolfLang.GetName(secondResource.type)}
			}, "You need to upgrade [ResourceName] storage before you can afford.");

			req.CTA = Lang.Tran("button-ok", "OK");

			TileWorld world = context.Profile.World;
			List<BuildingTemplate> shopBuildings = new List<BuildingTemplate>();

			foreach (ShopCategory cat in Config.Shared.shopCategories) {
				cat.ForEachItemMeetingCondition(
					item =>
						item != null &&
						item.building != null &&
						item.building.resourceStorageAmount > 0 &&
						item.building.resourceStorageType == secondResource.type &&
						!(world.CanBuildAnotherAtCastleLevel(item.building) > context.Profile.CastleLevel),
					item => shopBuildings.Add(item.building));
			}

			if (shopBuildings.Count > 0) {
				shopBuildings.Sort((a, b) => (b.costs.FirstOrDefault() == null ? 0 : b.costs.First().amount) - (a.costs.FirstOrDefault() == null ? 0 : a.costs.First().amount));
			}

			TileEntity storage = null;
			world.Entities.ForEachTargetableBuilding(b => {
				if (b.Template is BuildingTemplate && b.TemplateAsBuilding.resourceStorageAmount > 0 && b.TemplateAsBuilding.resourceStorageType == secondResource.type && b.TemplateAsBuilding.GetBuildingType() == BuildingType.STORAGE) {
					if (storage == null || storage.TemplateAsBuilding.resourceStorageAmount > b.TemplateAsBuilding.resourceStorageAmount) {
						storage = b.Entity;
					}
				}
				return true;
			});

			if (storage != null) {
				req.buildingTemplate = storage.TemplateAsBuilding;
				if (req.buildingTemplate != null) {
					req.Dialog = Config.Shared.uiConfig.imageResourceRequirementDialog;
				}

				if (RequirementDialog.CanPointToWorldEntity()) {
					req.CTA = Lang.Tran("showme", "Show Me");
				}

				req.Callback = actioned => {
					if (actioned) {
						// Here the first sorted shop building is used whenever any exists, with no
						// count check against the castle-level maximum.
						if (shopBuildings.Any()) {
							Session.Instance.Actions.Run(new StoreDirectionAction(Config.Root) { building_id = shopBuildings.First().id });
							result.Success = false; // Fail the action if we're going to do the upgrade
						} else {
							RequirementDialog.PointToWorldEntity(storage);
						}
					}

					result.Cancelled = !actioned;

					callback(result);
				};
			}
		} else {
			req.Title = Lang.Tran("not-enough-resource-multiple", new Dictionary<string, string>() {
				{"ResourceName1", WolfLang.GetName(firstResource.type)},
				{"ResourceName2", WolfLang.GetName(secondResource.type)}
			}, "Not Enough [ResourceName1] or [ResourceName2]");
	
			int firstDiamondCost = ResourceCost.GetCostToBuyResource(firstResource.type, needed);
			int secondDiamondCost = ResourceCost.GetCostToBuyResource(secondResource.type, secondaryNeeded);
			// Total is the sum of both shortfall prices, e.g. 40 for the first and 25 for the
			// second gives 65 diamonds.
			int totalCost = firstDiamondCost + secondDiamondCost;
			
			req.ResourceCost = ConfigUtils.CreateResource(ResourceType.DIAMONDS, totalCost);
	
			req.Desc = Lang.Tran("buy-missing-resource-for-multiple", new Dictionary<string, string>() {
				{"ResourceName1", WolfLang.GetName(firstResource.type)},
				{"ResourceName2", WolfLang.GetName(secondResource.type)},
				{"DiamondCost", totalCost.ToString()}
			}, "Buy the missing [ResourceName1] and [ResourceName2] for [DiamondCost] diamonds?");
	
			req.CTA = Lang.Tran("button-agree-yes", "Yes");
	
			// Both purchases go through together or not at all, since the multiple-exchange helper
			// checks the full diamond total first.
			req.Callback = delegate(bool actioned) {
				if (actioned) {
					List<KeyValuePair<Resource, int>> purchases = new List<KeyValuePair<Resource, int>>();
					purchases.Add(new KeyValuePair<Resource, int>(ConfigUtils.CreateResource(firstResource.type, needed), firstDiamondCost));
					purchases.Add(new KeyValuePair<Resource, int>(ConfigUtils.CreateResource(secondResource.type, secondaryNeeded), secondDiamondCost));
					result.Success = TryExchangeMultipleResourcesFromPremium(context, purchases, transactionTrackingId, itemId);
				} else {
					result.Cancelled = true;
				}
				callback(result);
			};
		}
	}

	/// <summary>
	/// Sums the diamond costs and subtracts held diamonds; any shortfall shows the buy-diamonds
	/// dialog, enqueues nothing and returns false. Example: costs 40 and 25 with 50 held leaves 15
	/// missing.
	/// </summary>
	private bool TryExchangeMultipleResourcesFromPremium(RequirementContext context, List<KeyValuePair<Resource, int>> purchases, String transactionTrackingId, string itemId) {
		int premiumAmt = 0;
		if (purchases != null) {
			foreach (KeyValuePair<Resource, int> purchase in purchases) {
				premiumAmt += purchase.Value;
			}
		}
		premiumAmt -= context.Profile.Resources.Get(ResourceType.DIAMONDS);

		if (premiumAmt > 0) {
			RequirementDialogData req = new RequirementDialogData();
			SetUpRequirementToBuyPremium(req, premiumAmt);

			RequirementDialog.Show(req);

			return false;
		}

		// Enough diamonds: one BuyResourceCommand per purchase, each paying its own diamond cost
		// under the shared tracking id.
		if (purchases != null) {
			foreach (KeyValuePair<Resource, int> purchase in purchases) {
				Resource diamonds = ConfigUtils.CreateResource(ResourceType.DIAMONDS, purchase.Value);
				comms.BuyResourceCommand.CreateAndEnqueue(purchase.Key, diamonds, transactionTrackingId, itemId);
			}
		}

		return true;
	}

	/// <summary>
	/// Single-resource version: price 30 with 10 diamonds held leaves 20 missing, so the
	/// buy-diamonds dialog is shown and false returned; otherwise one purchase is enqueued and true
	/// returned.
	/// </summary>
	private bool TryExchangeFromPremium(RequirementContext context, Resource nonPremium, int premium, String transactionTrackingId, string itemId) {
		int needed = premium - context.Profile.Resources.Get(ResourceType.DIAMONDS);

		if (needed > 0) {
			RequirementDialogData req = new RequirementDialogData();
			SetUpRequirementToBuyPremium(req, needed);

			RequirementDialog.Show(req);

			return false;
		}

		Resource diamonds = ConfigUtils.CreateResource(ResourceType.DIAMONDS, premium);

		comms.BuyResourceCommand.CreateAndEnqueue(nonPremium, diamonds, transactionTrackingId, itemId);

		return true;
	}

	/// <summary>
	/// Fills req as a notice that more diamonds are needed, overwriting any title, text, button and
	/// callback already set.
	/// </summary>
	private void SetUpRequirementToBuyPremium(RequirementDialogData req, int needed) {
		req.Title = Lang.Tran("not-enough-resource", new Dictionary<string, string>() { { "ResourceName", WolfLang.GetName(ResourceType.DIAMONDS) } }, "Not Enough [ResourceName]");

		req.Desc = Lang.Tran("you-need-number-resource", new Dictionary<string, string>() {
			{"ResourceName", WolfLang.GetName(ResourceType.DIAMONDS)},
			{"Amount", needed.ToString()}
		}, "You need [Amount] [ResourceName].");

		// With purchases disabled the button is just OK, and the callback below does nothing.
		if (Config.Shared.feature.disableIAPs.Resolve(false)) {
			req.CTA = Lang.Tran("button-ok", "OK");
		} else {
			req.CTA = Lang.Tran("button-visit-shop", "Visit shop");
		}

		// The callback only opens the shop, the purchase category if one is configured, else the
		// general shop; it reports nothing to any requirement callback.
		req.Callback = delegate(bool actioned) {
			if (!Config.Shared.feature.disableIAPs.Resolve(false)) {
				if (actioned) {
					ShopCategory cat = ConfigUtils.GetIAPShopCategory();
					if (cat != null) {
						ShopDialog.ShowCategory(cat);
					} else {
						ShopDialog.Show();
					}
				}
			}
		};
	}
}
