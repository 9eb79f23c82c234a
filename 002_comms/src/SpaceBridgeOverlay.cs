/*
 * Labels a tracked tile entity with how many chests or claimable crystals are waiting. Create and
 * OnEnable both consult CanShowUI, and OnEnable destroys the overlay once nothing remains. Start
 * and OnEnable set the label through GetOverlayText, which reads the same two counts again.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class SpaceBridgeOverlay : WorldCanvasOverlayUI
{
    [UnityEngine.SerializeField]
    UILabel overlayText = null;

	public static SpaceBridgeOverlay Create(TileEntity entity)
	{
		// Nothing is created when both counts are zero.
		if (CanShowUI())
		{
			UnityEngine.Object prefab = ResourceLoader.Instance.Load(Config.UIConfig.spaceBridgeOverlay);
			if (prefab)
			{
				var spaceBridgeOverlay = WorldView.Current.AddOverlayUiPrefab<SpaceBridgeOverlay>(prefab);
                if (spaceBridgeOverlay != null)
                {
                    spaceBridgeOverlay.Track(entity);
                }
                else
                {
                    Logger.Error(LogDomain.WorldRender, "Not SpaceBridgeOverlay.");
                }
				return spaceBridgeOverlay;
			}
		}
		return null;
	}

	private static bool CanShowUI()
	{
		int numChestsToShow = SpaceBridgeDialog.GetNumChestsToShow();
		int roosterCount = ConfigUtils.GetRoosterCountForChestShopCategory();
		
		// A positive value in either count is enough to show the overlay.
		return numChestsToShow > 0 || roosterCount > 0;
	}

    protected override void Start()
    {
        base.Start();
        
        if (overlayText != null)
        {
            overlayText.text = GetOverlayText();
        }
    }
    
	private void OnEnable()
	{
		if (overlayText != null)
		{
			overlayText.text = GetOverlayText();
		}

		// Checked on every enable, so an overlay that is re-enabled after both counts drop to zero
		// removes itself.
		if (!CanShowUI())
		{
			Destroy(gameObject);
		}
	}

	private string GetOverlayText()
	{
		int numChestsToShow = SpaceBridgeDialog.GetNumChestsToShow();
		int roosterCount = ConfigUtils.GetRoosterCountForChestShopCategory();
		string overlayText = string.Empty;

		// The chest count wins over the claim count: 2 chests and 3 claims give the plural chest
		// text with amount 2. When both counts are zero, the text stays empty.
		if (numChestsToShow > 0)
		{
			Dictionary<string, string> replacements = new Dictionary<string, string>
			{
				{ "amount", numChestsToShow.ToString() }
			};

			// Only a count of exactly one picks the singular key, and the same rule holds for
			// claims below.
			if (numChestsToShow == 1)
			{
				overlayText = Lang.Tran("space-bridge-overlay-chest", replacements, "[amount] x CRYSTAL AVAILABLE");
			}
			else
			{
				overlayText = Lang.Tran("space-bridge-overlay-chests", replacements, "[amount] x CRYSTALS AVAILABLE");
			}
		}
		else if (roosterCount > 0)
		{
			Dictionary<string, string> replacements = new Dictionary<string, string>
			{
				{ "amount", roosterCount.ToString() }
			};

			if (roosterCount == 1)
			{
				overlayText = Lang.Tran("space-bridge-overlay-shop-crystal", replacements, "[amount] CLAIM CRYSTAL");
			}
			else
			{
				overlayText = Lang.Tran("space-bridge-overlay-shop-crystals", replacements, "[amount] CLAIM CRYSTALS");
			}
		}
		
		return overlayText;
	}

}
