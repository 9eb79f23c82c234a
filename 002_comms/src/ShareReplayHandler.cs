using UnityEngine;

/// <summary>
/// The replay buttons of a post-battle screen: one plays the battle again at once; the share button
/// is shown when sharing replays is on and this battle can be shared, and shares the battle's
/// replay to the kingdom chat, once.
/// </summary>
public class ShareReplayHandler : MonoBehaviour
{
	public ButtonSymbol ShareButton;

	public ButtonSymbol ReplayButton;

	public void SetUpReplayButton(TileWorld world)
	{
		if (ReplayButton)
		{
			ReplayButton.gameObject.SetActive(world.FindComponent<InputRecorder>() != null);
			ReplayButton.ResetOnClick(b => PostBattleManager.Replay(world));
		}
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
