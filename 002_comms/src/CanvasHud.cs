using UnityEngine;

/// <summary>
/// The HUD of the home world: its buttons open the hub, the shop, the battle map, the alliance
/// menu, the team screen, the space bridge and the chat side bar; notifications appear on it as
/// toasts. The queued canvas callbacks of the session run while it is shown.
/// </summary>
public class CanvasHud : BaseHudUi
{
	private const string PrefabId = "UI/CanvasHud";

	public static CanvasHud Instance { get; private set; }

	[SerializeField]
	private Toast toastPrefab;

	[SerializeField]
	private GameObject toastContainer;

	[SerializeField]
	private SideBar sideBarPrefab;

	public static CanvasHud Show()
	{
		if (!Instance)
		{
			GameObject prefab = ResourceLoader.Instance.Load<GameObject>(PrefabId);
			if (prefab)
			{
				RootUI.AddPrefab<CanvasHud>(prefab);
			}
		}
		return Instance;
	}

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public Toast SpawnNotification()
	{
		if (!toastPrefab)
		{
			return null;
		}
		GameObject container = toastContainer ? toastContainer : gameObject;
		return NGUITools.AddChild(container, toastPrefab.gameObject).GetComponent<Toast>();
	}

	public void HubClicked()
	{
		HubDialog.Show();
	}

	public void ShopClicked()
	{
		ShopDialog.Show();
	}

	public void BattleClicked()
	{
		Session.Instance.Scenes.GoToWorldMap();
	}

	public void AllianceClicked()
	{
		Session.Instance.Scenes.GoToAllianceMenu();
	}

	public void TeamClicked()
	{
		Session.Instance.Scenes.GoToTeamScreen();
	}

	public void ChatClicked()
	{
		if (!SideBar.Current)
		{
			RootUI.AddDialogPrefab(sideBarPrefab.gameObject);
		}
	}

	public void SpaceBridgeClicked()
	{
		Session.Instance.Scenes.ShowSpaceBridgeDialog();
	}
}
