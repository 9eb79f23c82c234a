using com.torvinex.wolf.config;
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

	/// <summary>
	/// Shown in edit mode: its buttons keep or give up what was moved or placed.
	/// </summary>
	[SerializeField]
	private GameObject editModeBar;

	private CanvasContextBase context;
	private Object contextPrefab;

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

	/// <summary>
	/// The building selected in the village, outside edit mode, has its context panel shown; the
	/// panel goes when the selection is cleared, and ending it clears the selection.
	/// </summary>
	void Update()
	{
		WorldEditor editor = TileWorld.Primary == null ? null : TileWorld.Primary.Editor;
		GameObjectUtils.SetActiveIfExists(editModeBar, editor != null && editor.EditMode);
		TileEntity selected = editor == null || editor.EditMode || editor.Selections.Count == 0 ? null : editor.Selections[0].Entity;
		TileEntity shown = context && context.gameObject.activeSelf ? context.CurrentEntity : null;
		if (selected == shown)
		{
			return;
		}
		if (selected == null || selected.Building == null)
		{
			if (context)
			{
				context.gameObject.SetActive(false);
			}
			return;
		}
		BuildingInfoTemplate info = EntityConfigUtils.FindInfoTemplate(selected.TemplateAsBuilding);
		Object prefab = info == null ? null : ResourceLoader.Instance.Load(info.infoPrefab);
		if (prefab != contextPrefab)
		{
			if (context)
			{
				Destroy(context.gameObject);
			}
			contextPrefab = prefab;
			context = prefab ? NGUITools.AddChild(gameObject, (GameObject)prefab).GetComponent<CanvasContextBase>() : null;
			if (context)
			{
				context.Ended += editor.ClearSelection;
			}
		}
		if (context)
		{
			context.Populate(selected);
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

	public void EditDoneClicked()
	{
		TileWorld.Primary.Editor.ConfirmEditMode();
	}

	public void EditCancelClicked()
	{
		TileWorld.Primary.Editor.CancelEditMode();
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
