/*
 * Holds one shop chest definition: an id, a cost, a client chest reference, lists of chest ids and
 * show requirements, and two descCN fields. ReadKey maps keys 1 to 7 onto fields and skips any
 * other key. Write emits scalars only when they are non-default, but always passes both arrays to
 * the writer. The clientChest property resolves clientChest_id through the GameConfig database and
 * caches the result.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class ShopChestItem : RakshaItem {

		// Members
		public string id = "";
		public Resource cost;
		public string clientChest_id = "";
		/// <summary>
		/// Both arrays start empty rather than null, so code that reads them before any input
		/// arrives can iterate safely.
		/// </summary>
		public string[] chestIds = new string[0];
		public RequirementTemplate[] showRequirements = new RequirementTemplate[0];
		public string descCN = "";
		public bool showDescCN;

		private ClientChestTemplate _clientChest;

		/// <summary>
		/// Cached lookup of clientChest_id through GetClientChestById. It is refreshed whenever
		/// _IsPropertyDirty reports the cache out of step with the id, and is excluded from JSON by
		/// JsonIgnore.
		/// </summary>
		[JsonIgnore]
		public ClientChestTemplate clientChest
		{
			get {
				if (_IsPropertyDirty(_clientChest, clientChest_id)) {
					_clientChest = GetDb<GameConfig>().GetClientChestById(clientChest_id);
				}
				return _clientChest;
			}
		}

		public ShopChestItem()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					this.id = _input.ReadString();
					break;
				}
				// field: cost
				case 2: {
					this.cost = (Resource)_input.ReadObject(typeof(Resource));
					break;
				}
				// field: clientChest_id
				case 3: {
					this.clientChest_id = _input.ReadString();
					break;
				}
				// field: chestIds
				case 4: {
					this.chestIds = _input.ReadStrings();
					break;
				}
				// field: showRequirements
				case 5: {
					// Each element is built by RequirementTemplate.ReadAndCreate, which is passed
					// in as the factory. The single cost object at key 2 uses ReadObject with only
					// a type.
					this.showRequirements = (RequirementTemplate[])_input.ReadObjects(typeof(RequirementTemplate), RequirementTemplate.ReadAndCreate);
					break;
				}
				// field: descCN
				case 6: {
					this.descCN = _input.ReadString();
					break;
				}
				// field: showDescCN
				case 7: {
					this.showDescCN = _input.ReadBool();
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
			if (!string.IsNullOrEmpty(this.id)) {
				_output.Write(1, this.id);
			}
			if (this.cost != null) {
				_output.Write(2, this.cost);
			}
			if (!string.IsNullOrEmpty(this.clientChest_id)) {
				_output.Write(3, this.clientChest_id);
			}
			// Unlike the scalar fields, the two arrays are written with no empty check. Any
			// handling of an empty array is left to ProtoOutput.Write.
			_output.Write(4, this.chestIds);
			_output.Write(5, this.showRequirements);
			if (!string.IsNullOrEmpty(this.descCN)) {
				_output.Write(6, this.descCN);
			}
			if (this.showDescCN) {
				_output.Write(7, this.showDescCN);
			}
		}
	}
}
