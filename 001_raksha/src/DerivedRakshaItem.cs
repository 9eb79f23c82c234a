using System;

namespace raksha {
	/// <summary>
	/// Base of records that belong to a family of types: binary reading creates them through their
	/// static ReadAndCreate when they have one, and JSON gives them a type hint.
	/// </summary>
	public abstract class DerivedRakshaItem : RakshaItem {

		public DerivedRakshaItem () {
		}

		public DerivedRakshaItem (RakshaRoot root) : base (root) {
		}
	}
}
