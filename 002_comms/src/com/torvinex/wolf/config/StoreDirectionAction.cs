/*
 * A BaseAction that carries one building reference, building_id at key 2, which is resolved lazily
 * to a BuildingTemplate. Other keys are handled by BaseAction.ReadKey. Write emits the base fields
 * before this one.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class StoreDirectionAction : BaseAction {

		// Members
		public string building_id = "";

		private BuildingTemplate _building;

		[JsonIgnore]
		public BuildingTemplate building
		{
			get {
				if (_IsPropertyDirty(_building, building_id)) {
					_building = GetDb<GameConfig>().GetBuildingById(building_id);
				}
				return _building;
			}
		}

		public StoreDirectionAction()
		{
		}

		/// <summary>
		/// Hands root straight to the BaseAction constructor and adds nothing of its own. The
		/// parameterless constructor above leaves the base defaults in place.
		/// </summary>
		public StoreDirectionAction(RakshaRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: building_id
				case 2: {
					this.building_id = _input.ReadString();
					break;
				}
				default: {
					base.ReadKey(_key, _input);
					break;
				}
			} // switch
		}

		public override void Write(ProtoOutput _output)
		{
			base.Write(_output);
			if (!string.IsNullOrEmpty(this.building_id)) {
				_output.Write(2, this.building_id);
			}
		}
	}
}
