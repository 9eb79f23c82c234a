/*
 * Aggregates a player's whole state into one keyed record: profile, extra profile data, alliance,
 * membership request, preferences, stats, levels, village layout, inventory, workshop slots, troop
 * use times and boosts. ReadKey decodes single records with ReadObject and repeated ones with
 * ReadObjects or ReadStrings. Each time a key appears, ReadKey replaces the whole field. Write
 * emits members in key order, skipping null references and empty arrays.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.model
{
	public class PlayerTO : RakshaItem {

		// Members
		public ProfileTO profile;
		public ProfileExtraTO profileExtra;
		public AllianceTO alliance;
		public AllianceMembershipRequestTO membershipRequest;
		public SnsPreferenceTO snsPreference;
		/// <summary>
		/// Array fields start as zero-length arrays, so a player read without these keys can be
		/// iterated without a null check.
		/// </summary>
		public string[] claimedTutorialGiftIds = new string[0];
		public StatTO[] stats = new StatTO[0];
		public CombinerLevelsTO combinerLevels;
		public VillageLayout villageLayout;
		public InventoryItemTO[] inventory = new InventoryItemTO[0];
		public TroopLevelsTO troops;
		public WorkshopSlotTO[] workshopSlots = new WorkshopSlotTO[0];
		public TroopUseTimeTO[] troopUseTimes = new TroopUseTimeTO[0];
		public OwnedBoost[] boosts = new OwnedBoost[0];

		public PlayerTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: profile
				case 1: {
					this.profile = (ProfileTO)_input.ReadObject(typeof(ProfileTO));
					break;
				}
				// field: profileExtra
				case 2: {
					this.profileExtra = (ProfileExtraTO)_input.ReadObject(typeof(ProfileExtraTO));
					break;
				}
				// field: alliance
				case 3: {
					this.alliance = (AllianceTO)_input.ReadObject(typeof(AllianceTO));
					break;
				}
				// field: membershipRequest
				case 4: {
					this.membershipRequest = (AllianceMembershipRequestTO)_input.ReadObject(typeof(AllianceMembershipRequestTO));
					break;
				}
				// field: snsPreference
				case 5: {
					this.snsPreference = (SnsPreferenceTO)_input.ReadObject(typeof(SnsPreferenceTO));
					break;
				}
				// field: claimedTutorialGiftIds
				case 6: {
					// A repeated key replaces the array rather than appending to it. If key 6
					// occurred twice, only the later list would remain.
					this.claimedTutorialGiftIds = _input.ReadStrings();
					break;
				}
				// field: stats
				case 7: {
					this.stats = (StatTO[])_input.ReadObjects(typeof(StatTO));
					break;
				}
				// field: combinerLevels
				case 8: {
					this.combinerLevels = (CombinerLevelsTO)_input.ReadObject(typeof(CombinerLevelsTO));
					break;
				}
				// field: villageLayout
				case 9: {
					this.villageLayout = (VillageLayout)_input.ReadObject(typeof(VillageLayout));
					break;
				}
				// field: inventory
				case 10: {
					this.inventory = (InventoryItemTO[])_input.ReadObjects(typeof(InventoryItemTO));
					break;
				}
				// field: troops
				case 11: {
					this.troops = (TroopLevelsTO)_input.ReadObject(typeof(TroopLevelsTO));
					break;
				}
				// field: workshopSlots
				case 12: {
					this.workshopSlots = (WorkshopSlotTO[])_input.ReadObjects(typeof(WorkshopSlotTO));
					break;
				}
				// field: troopUseTimes
				case 13: {
					this.troopUseTimes = (TroopUseTimeTO[])_input.ReadObjects(typeof(TroopUseTimeTO));
					break;
				}
				// field: boosts
				case 14: {
					this.boosts = (OwnedBoost[])_input.ReadObjects(typeof(OwnedBoost));
					break;
				}
				default: {
					// Read the value and do nothing with it.
					_input.Skip();
					break;
				}
			} // switch
		}

		public override void Write(ProtoOutput _output)
		{
			// Key numbers here must match the ReadKey cases. Renumbering only one side would put
			// values into the wrong field on the other end.
			if (this.profile != null) {
				_output.Write(1, this.profile);
			}
			if (this.profileExtra != null) {
				_output.Write(2, this.profileExtra);
			}
			if (this.alliance != null) {
				_output.Write(3, this.alliance);
			}
			if (this.membershipRequest != null) {
				_output.Write(4, this.membershipRequest);
			}
			if (this.snsPreference != null) {
				_output.Write(5, this.snsPreference);
			}
			// The null check comes before Length because a caller may assign null to an array
			// field; without it Write would throw. Both null and empty are skipped, so either one
			// reads back as an empty array.
			if (this.claimedTutorialGiftIds != null && this.claimedTutorialGiftIds.Length > 0) {
				_output.Write(6, this.claimedTutorialGiftIds);
			}
			if (this.stats != null && this.stats.Length > 0) {
				_output.Write(7, this.stats);
			}
			if (this.combinerLevels != null) {
				_output.Write(8, this.combinerLevels);
			}
			if (this.villageLayout != null) {
				_output.Write(9, this.villageLayout);
			}
			if (this.inventory != null && this.inventory.Length > 0) {
				_output.Write(10, this.inventory);
			}
			if (this.troops != null) {
				_output.Write(11, this.troops);
			}
			if (this.workshopSlots != null && this.workshopSlots.Length > 0) {
				_output.Write(12, this.workshopSlots);
			}
			if (this.troopUseTimes != null && this.troopUseTimes.Length > 0) {
				_output.Write(13, this.troopUseTimes);
			}
			if (this.boosts != null && this.boosts.Length > 0) {
				_output.Write(14, this.boosts);
			}
		}
	}
}
