using UnityEngine;

/// <summary>
/// The share-replay button of a post-battle screen: shown when sharing replays is on and this
/// battle can be shared; it shares the battle's replay to the kingdom chat, once.
/// </summary>
public class ShareReplayHandler : MonoBehaviour
{
	public ButtonSymbol ShareButton;

	public void SetUpReplayButton(TileWorld world)
	{
		if (!ShareButton)
		{
			return;
		}
		bool canShare = ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.ShareReplayButton)
			&& comms.SendChatCommand.CanShareReplay(PostBattleManager.GetBattleResultTo(world));
		ShareButton.gameObject.SetActive(canShare);
		ShareButton.ResetOnClick(b =>
		{
			ShareButton.Disable();
			PostBattleManager.ShareReplay(world, shared =>
			{
				if (!shared && ShareButton)
				{
					ShareButton.Enable();
				}
			});
		});
	}
}
