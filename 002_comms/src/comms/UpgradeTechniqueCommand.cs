/*
 * Upgrades a troop's technique locally and reports the change. Execute records the level and step
 * before Apply and reads them again from the same troopLevel object afterwards. HandleMocked runs
 * only Apply.
 */
using com.torvinex.wolf.commands;
using comms;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace comms
{
	class UpgradeTechniqueCommand : WolfServiceCommand
	{
		private TroopLevelTO troopLevel;

		public UpgradeTechniqueCommand() : base()
		{
		}

		public static void CreateAndEnqueue(TroopLevelTO troopLevel)
		{
			UpgradeTechniqueCommand cmd = new UpgradeTechniqueCommand();
			cmd.troopLevel = troopLevel;
			Session.Instance.Network.Enqueue(cmd);
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.upgradeTechnique = new ReqUpgradeTechnique() {
				techniqueLevelBefore = troopLevel.techniqueLevel,
				stepsBefore = troopLevel.techniqueStep,
				troopId = troopLevel.troopId
			};

			Apply();

			// These after values differ from the before values only if ApplyUpgradeTechnique
			// changed this troopLevel object.
			req.upgradeTechnique.techniqueLevelAfter = troopLevel.techniqueLevel;
			req.upgradeTechnique.stepsAfter = troopLevel.techniqueStep;
		}

		internal override void HandleMocked()
		{
			Apply();
		}

		private void Apply()
		{
			Session.Instance.Profile.Troops.ApplyUpgradeTechnique(troopLevel);		
		}
	}
}
