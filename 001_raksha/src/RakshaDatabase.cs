/*
 * A database item that keeps itself registered in whichever RakshaRoot it belongs to. The
 * constructor passes a fresh private root, and the overridden SetRoot, reached from the base
 * constructor, registers the instance there. RegisterToRoot moves the database to another root.
 */
using System;

namespace raksha {
	public class RakshaDatabase : RakshaItem {

		public RakshaDatabase() : base (new RakshaRoot() ) {
		}

		public void RegisterToRoot(RakshaRoot root, bool canReplaceDupDb = true) {
			if (root !=null ) {
				root.Register(this, canReplaceDupDb);
				if (_root!=root)
					 SetRoot(root);
			}		
		}

		public override RakshaItem SetRoot(RakshaRoot root) {
			if (root !=null ) {
				base.SetRoot (root);
				root.Register(this, false);
			}
			return this;
		}

		public override void Write(raksha.ProtoOutput output) {
			throw new System.NotImplementedException ();
		}

		protected override void ReadKey(int _k, raksha.ProtoInput _input) {
			throw new System.NotImplementedException ();
		}

		public virtual string GetVersion() {		
			return null;
		}

		public virtual void SetVersion(string ver) {
			
		}
	}
}
