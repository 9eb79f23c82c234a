using UnityEngine;

/// <summary>
/// Asks a player who just won a battle to rate the game, unless they rated this version or said
/// no before: rating opens the store page, either answer is kept in the profile.
/// </summary>
public class RateGameDialog : BaseDialog
{
	private const string PrefabId = "UI/RateGameDialog";

	public static RateGameDialog ConsiderShowing(BattleDirector director)
	{
		if (director == null || !director.UserWon || !Session.HasProfile)
		{
			return null;
		}
		UserProfile profile = Session.Instance.Profile;
		if (profile.HasAlreadyRatedGame() || profile.profileExtraTo.rateGameDismissedTime > 0)
		{
			return null;
		}
		return RootUI.AddDialogPrefab<RateGameDialog>(ResourceLoader.Instance.Load<GameObject>(PrefabId));
	}

	public void RateClicked()
	{
		Session.Instance.Profile.ConfirmRateGame();
		Application.OpenURL(App.StoreUrl);
		Close();
	}

	public void NotNowClicked()
	{
		Session.Instance.Profile.DismissRateGame();
		Close();
	}
}
