using System;

namespace raksha {
	/// <summary>
	/// Base of records that belong to a family of types. Each writes the name of its concrete type
	/// first, so a family's static ReadAndCreate (through Create) builds the right type, and JSON
	/// gives it a type hint.
	/// </summary>
	public abstract class DerivedRakshaItem : RakshaItem {

		public const uint TypeField = 1;

		public DerivedRakshaItem () {
		}

		public DerivedRakshaItem (RakshaRoot root) : base (root) {
		}

		public override void Write (ProtoOutput _output) {
			_output.Write(TypeField, GetType().FullName);
		}

		/// <summary>
		/// Reads an item of the family T, at the top of the input or as a nested field, as the type
		/// its type field names.
		/// </summary>
		protected static T Create<T> (ProtoInput _input) where T : DerivedRakshaItem {
			var checkpoint = _input.StartCheckPoint();
			string typeName = null;
			int key;
			while ((key = _input.ReadFieldHeader()) != 0) {
				if (key == TypeField) {
					typeName = _input.ReadString();
					break;
				}
				_input.Skip();
			}
			_input.RestoreCheckpoint(checkpoint);
			Type type = string.IsNullOrEmpty(typeName) ? null : typeof(T).Assembly.GetType(typeName);
			if (type == null || !typeof(T).IsAssignableFrom(type)) {
				type = typeof(T);
			}
			var item = (T)Activator.CreateInstance(type);
			_input.ReadObject(item);
			return item;
		}
	}
}
