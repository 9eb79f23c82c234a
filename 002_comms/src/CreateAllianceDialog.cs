using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// Founds an alliance: name, message of the day, motto and whether anyone may join. Create pays
/// the cost and sends the create command; the dialog closes once the command has its answer.
/// </summary>
public class CreateAllianceDialog : BaseDialog
{
	private const string PrefabId = "UI/CreateAllianceDialog";

	private static CreateAllianceDialog current;

	public UIInput NameInput;
	public UIInput MotdInput;
	public UIInput MottoInput;
	public SATabbedUI TypeTabs;
	public ButtonSymbol CreateButton;
	public ResourceAmountSymbol CreatePrice;
	public UILabel ErrorLabel;

	public static CreateAllianceDialog Show()
	{
		return RootUI.AddDialogPrefab<CreateAllianceDialog>(ResourceLoader.Instance.Load<GameObject>(PrefabId));
	}

	/// <summary>
	/// The create command has its answer: the dialog that sent it closes, and the player may join
	/// or create again.
	/// </summary>
	public static void PlayerCanJoinAlliance()
	{
		if (current)
		{
			current.Close();
		}
		current = null;
	}

	protected override void Start()
	{
		base.Start();
		if (NameInput)
		{
			NameInput.characterLimit = (int)Config.Shared.globals.maxAllianceName;
			NameInput.onValidate = CharUtils.ValidateNameInput;
		}
		if (MotdInput)
		{
			MotdInput.onValidate = CharUtils.ValidateBasicInput;
		}
		if (MottoInput)
		{
			MottoInput.onValidate = CharUtils.ValidateBasicInput;
		}
		if (CreatePrice)
		{
			CreatePrice.SetCost(Config.Shared.globals.allianceCreateCost);
		}
		if (TypeTabs)
		{
			TypeTabs.SetActiveTab(0);
		}
		PopulateUtil.Activate(ErrorLabel, null);
	}

	public void CreateClicked()
	{
		string allianceName = NameInput ? NameInput.value.Trim() : string.Empty;
		if (allianceName.Length == 0 || !CharUtils.IsValidNameInput(allianceName) || !PlayerInfo.IsYodo1NameValid(allianceName))
		{
			PopulateUtil.Activate(ErrorLabel, Lang.Tran("invalid-alliance-name", "That name is not valid"));
			return;
		}
		PopulateUtil.Activate(ErrorLabel, null);
		AllianceTO.AllianceType type = TypeTabs && TypeTabs.ActiveTabIndex == 1 ? AllianceTO.AllianceType.CLOSED : AllianceTO.AllianceType.OPEN;
		AllianceFlag flag = new AllianceFlag();
		if (Config.Shared.flagColours.Length > 0)
		{
			flag.background_id = Config.Shared.flagColours[0].id;
		}
		Requirements.Act(Config.Shared.globals.allianceCreateCost, result =>
		{
			if (result.Success)
			{
				if (CreateButton)
				{
					CreateButton.Disable();
				}
				current = this;
				comms.CreateAllianceCommand.StartCoroutine(allianceName, MotdInput ? MotdInput.value : string.Empty, MottoInput ? MottoInput.value : string.Empty, type, flag);
			}
		});
	}
}
