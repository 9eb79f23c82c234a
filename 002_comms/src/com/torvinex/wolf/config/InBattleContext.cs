/*
 * Client context for battle: it adds a battle director stage and a dragging deploy state to
 * ClientContext, both stored on the wire as ints under keys 2 and 3.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class InBattleContext : ClientContext {

		// Members
		public BattleDirectorStage inBattleStage;
		public BattleDraggingState draggingDeploy;

		public InBattleContext()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: inBattleStage
				case 2: {
					// The cast accepts any int, including one with no named member.
					this.inBattleStage = (BattleDirectorStage)_input.ReadInt();
					break;
				}
				// field: draggingDeploy
				case 3: {
					this.draggingDeploy = (BattleDraggingState)_input.ReadInt();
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
			// An enum at its zero value is omitted and reads back as that same default.
			if (this.inBattleStage != default(BattleDirectorStage)) {
				_output.Write(2, (int)this.inBattleStage);
			}
			if (this.draggingDeploy != default(BattleDraggingState)) {
				_output.Write(3, (int)this.draggingDeploy);
			}
		}
	}
}
