/*
 * Maps a canvas id to a list of scene bundles, each naming a faction and a scene. ReadKey and
 * Write carry the id under key 1 and the bundle list under key 2, and the list is written even
 * when empty.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class CanvasConfig : RakshaItem {

		// Members
		public string id = "";
		public CanvasSceneBundle[] sceneBundle = new CanvasSceneBundle[0];

		public CanvasConfig()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					this.id = _input.ReadString();
					break;
				}
				// field: sceneBundle
				case 2: {
					this.sceneBundle = (CanvasSceneBundle[])_input.ReadObjects(typeof(CanvasSceneBundle));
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
			_output.Write(2, this.sceneBundle);
		}
	}
}
