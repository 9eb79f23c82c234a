using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// An avatar the player may pick for their flag; it shows as selected when it is the player's.
/// </summary>
public class AvatarSelectionItem : MonoBehaviour
{
	public ButtonSymbol Button;
	public UISprite Image;
	public GameObject SelectedMarker;

	public AvatarTemplate Avatar { get; private set; }

	public bool IsSelected
	{
		get { return SelectedMarker && SelectedMarker.activeSelf; }
	}

	public void Setup(AvatarTemplate avatar)
	{
		Avatar = avatar;
		if (Image)
		{
			Image.spriteName = avatar.id;
		}
		PersonalFlag flag = Session.HasProfile ? Session.Instance.Profile.Info.Flag : null;
		GameObjectUtils.SetActiveIfExists(SelectedMarker, flag != null && flag.avatar_id == avatar.id);
	}
}
