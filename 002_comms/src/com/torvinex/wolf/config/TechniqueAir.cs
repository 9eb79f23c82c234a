/*
 * A TechniqueTemplate variant that adds flight settings: path radius, height, a no-final-turn
 * flag, a hit count and a return-to-start flag, at keys 15 to 19. Keys not matched here fall
 * through to TechniqueTemplate.ReadKey. Write emits every base field first, then these five, each
 * only when non-default.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class TechniqueAir : TechniqueTemplate {

		// Members
		public float flightPathRadius;
		public float flightHeight;
		public bool noFinalTurn;
		public int numHits;
		public bool returnToStartPos;

		public TechniqueAir()
		{
		}

		/// <summary>
		/// A key listed in this switch is consumed here and never reaches
		/// TechniqueTemplate.ReadKey. Only keys that reach the default case are passed down.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: flightPathRadius
				case 15: {
					this.flightPathRadius = _input.ReadFloat();
					break;
				}
				// field: flightHeight
				case 16: {
					this.flightHeight = _input.ReadFloat();
					break;
				}
				// field: noFinalTurn
				case 17: {
					this.noFinalTurn = _input.ReadBool();
					break;
				}
				// field: numHits
				case 18: {
					this.numHits = _input.ReadInt();
					break;
				}
				// field: returnToStartPos
				case 19: {
					this.returnToStartPos = _input.ReadBool();
					break;
				}
				default: {
					base.ReadKey(_key, _input);
					break;
				}
			} // switch
		}

		/// <summary>
		/// The base fields are written before the flight fields, so a stream produced here holds
		/// the base keys first, then 15 to 19.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			base.Write(_output);
			if (this.flightPathRadius != 0) {
				_output.Write(15, this.flightPathRadius);
			}
			if (this.flightHeight != 0) {
				_output.Write(16, this.flightHeight);
			}
			if (this.noFinalTurn) {
				_output.Write(17, this.noFinalTurn);
			}
			if (this.numHits != 0) {
				_output.Write(18, this.numHits);
			}
			if (this.returnToStartPos) {
				_output.Write(19, this.returnToStartPos);
			}
		}
	}
}
