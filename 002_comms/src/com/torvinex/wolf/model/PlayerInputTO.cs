/*
 * Wraps one player input: a Type code, a tick number and up to six optional payload records, one
 * for each kind of action. ReadKey decodes each payload through ReadObject with its expected
 * class. Write emits every non-null payload under its own key. Nothing here ties the type code to
 * which payload is filled, so any non-null payload is sent whatever type says.
 */
using System;
using raksha;

namespace com.torvinex.wolf.model
{
	public class PlayerInputTO : RakshaItem {

		// Members
		public Type type;
		public uint tickNumber;
		public PlayerInputDeployTroopTO deployTroop;
		public PlayerInputDeployCombinerTO deployCombiner;
		public PlayerInputDeployBattleBoostTO deployBoost;
		public PlayerInputUnitTechniqueTO unitTechnique;
		public PlayerInputCombinerTechniqueTO combinerTechnique;
		public PlayerInputCameraTO camera;

		/// <summary>
		/// Some members share a value with an earlier one: DEPLOY_COMBINER and
		/// DEPLOY_COMBINER_TROOP are both 1, and Camera, CAMERA and TRACK_CAMERA are all 5. A
		/// switch may list only one name per value, and an alias cannot be told apart from its
		/// original at run time.
		/// </summary>
		public enum Type
		{
			DEPLOY_TROOP = 0,
			DEPLOY_COMBINER_TROOP = 1,
			DEPLOY_BATTLE_BOOST = 2,
			USE_UNIT_TECHNIQUE = 3,
			USE_COMBINER_TECHNIQUE = 4,
			TRACK_CAMERA = 5,
			CameraFocus = 6,
			BATTLE_ENDED = 7,
			RESYNC_REQ = 8,
			DEPLOY_COMBINER = DEPLOY_COMBINER_TROOP,
			DEPLOY_BOOST = DEPLOY_BATTLE_BOOST,
			UNIT_TECHNIQUE = USE_UNIT_TECHNIQUE,
			COMBINER_TECHNIQUE = USE_COMBINER_TECHNIQUE,
			Camera = TRACK_CAMERA,
			CAMERA = TRACK_CAMERA
		}

		public PlayerInputTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: type
				case 1: {
					// The cast accepts any integer, so a code outside 0 to 8 is kept as a raw
					// value rather than rejected.
					this.type = (Type)_input.ReadInt();
					break;
				}
				// field: tickNumber
				case 2: {
					this.tickNumber = _input.ReadUint();
					break;
				}
				// field: deployTroop
				case 3: {
					// If a key appears twice, the later record replaces the earlier one, because
					// each case simply assigns.
					this.deployTroop = (PlayerInputDeployTroopTO)_input.ReadObject(typeof(PlayerInputDeployTroopTO));
					break;
				}
				// field: deployCombiner
				case 4: {
					this.deployCombiner = (PlayerInputDeployCombinerTO)_input.ReadObject(typeof(PlayerInputDeployCombinerTO));
					break;
				}
				// field: deployBoost
				case 5: {
					this.deployBoost = (PlayerInputDeployBattleBoostTO)_input.ReadObject(typeof(PlayerInputDeployBattleBoostTO));
					break;
				}
				// field: unitTechnique
				case 6: {
					this.unitTechnique = (PlayerInputUnitTechniqueTO)_input.ReadObject(typeof(PlayerInputUnitTechniqueTO));
					break;
				}
				// field: combinerTechnique
				case 7: {
					this.combinerTechnique = (PlayerInputCombinerTechniqueTO)_input.ReadObject(typeof(PlayerInputCombinerTechniqueTO));
					break;
				}
				// field: camera
				case 8: {
					this.camera = (PlayerInputCameraTO)_input.ReadObject(typeof(PlayerInputCameraTO));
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
			// DEPLOY_TROOP is 0, the default, so it is never written. The reader leaves type at
			// its default, which yields DEPLOY_TROOP again.
			if (this.type != default(Type)) {
				_output.Write(1, (int)this.type);
			}
			if (this.tickNumber != 0) {
				_output.Write(2, this.tickNumber);
			}
			if (this.deployTroop != null) {
				_output.Write(3, this.deployTroop);
			}
			if (this.deployCombiner != null) {
				_output.Write(4, this.deployCombiner);
			}
			if (this.deployBoost != null) {
				_output.Write(5, this.deployBoost);
			}
			if (this.unitTechnique != null) {
				_output.Write(6, this.unitTechnique);
			}
			if (this.combinerTechnique != null) {
				_output.Write(7, this.combinerTechnique);
			}
			if (this.camera != null) {
				_output.Write(8, this.camera);
			}
		}
	}
}
