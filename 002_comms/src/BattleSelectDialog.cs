using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;
using raksha;

/// <summary>
/// The battle menu: a tab of multiplayer battle zones (and the points event's zones while one
/// runs), each with its cost and an attack button that looks for an opponent there, and a campaign
/// tab of the campaign groups' nodes, each with a button that starts its battle.
/// </summary>
public class BattleSelectDialog : BaseDialog
{
	private const string PrefabId = "UI/BattleSelectDialog";
	private const int MultiplayerTab = 0;
	private const int CampaignTab = 1;

	public SATabbedUI Tabs;
	public SAPooledUITable ZoneGrid;
	public BattleZoneItem ZonePrefab;
	public SAPooledUITable CampaignGrid;
	public PortraitPanelSymbol CampaignNodePrefab;

	private int startTab = MultiplayerTab;

	public static BattleSelectDialog Show()
	{
		return Show(true, false);
	}

	/// <summary>
	/// Opens on the campaign tab when campaign is set and multiplayer is not.
	/// </summary>
	public static BattleSelectDialog Show(bool multiplayer, bool campaign)
	{
		BattleSelectDialog dialog = RootUI.AddDialogPrefab<BattleSelectDialog>(ResourceLoader.Instance.Load<GameObject>(PrefabId));
		if (dialog)
		{
			dialog.startTab = campaign && !multiplayer ? CampaignTab : MultiplayerTab;
		}
		return dialog;
	}

	protected override void Start()
	{
		base.Start();
		if (ZoneGrid && ZonePrefab)
		{
			List<RakshaItem> zones = new List<RakshaItem>(Config.Shared.battleZoneConfigs);
			if (LiveConfigHandle.PointsEventsEnabled && Config.LiveHandle.GetCurrentRunningPointsEvent() != null)
			{
				zones.AddRange(Config.Shared.eventBattleZoneConfigs);
			}
			ZoneGrid.Populate(ZonePrefab, zones, (cell, zone) =>
			{
				EventBattleZoneTemplate eventZone = zone as EventBattleZoneTemplate;
				if (eventZone != null)
				{
					cell.Setup(eventZone.battleZoneConfig, z => EventAttackClicked(eventZone));
				}
				else
				{
					cell.Setup((BattleZoneTemplate)zone, AttackClicked);
				}
			});
		}
		if (CampaignGrid && CampaignNodePrefab)
		{
			List<PlayerCampaignNode> nodes = new List<PlayerCampaignNode>();
			foreach (CampaignGroup group in Config.Shared.campaignGroups)
			{
				nodes.AddRange(Session.Instance.Profile.Campaign.FindGroup(group, true).Nodes);
			}
			CampaignGrid.Populate(CampaignNodePrefab, nodes, (cell, node) =>
			{
				cell.SetTemplate(node.NodeTemplate);
				cell.Button.ResetOnClick(b => CampaignClicked(node));
			});
		}
		if (Tabs)
		{
			Tabs.SetActiveTab(startTab);
		}
	}

	private void AttackClicked(BattleZoneTemplate zone)
	{
		Close();
		comms.FindPlayerToAttackPvPCommand.StartCoroutine(zone);
	}

	private void EventAttackClicked(EventBattleZoneTemplate zone)
	{
		Close();
		comms.FindPlayerToAttackPvPCommand.StartCoroutine(zone);
	}

	private void CampaignClicked(PlayerCampaignNode node)
	{
		Close();
		comms.StartCampaignCommand.StartCoroutine(node);
	}
}
