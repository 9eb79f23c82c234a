/*
 * A registry mapping each database's exact runtime type to one instance. Every construction raises
 * the static CreatedInstance event with the new root.
 */
using System;
using System.Collections.Specialized;


namespace raksha {
	public class RakshaRoot {

		public static event Action<RakshaRoot> CreatedInstance;

		protected readonly ListDictionary tablesByType = new ListDictionary();

		public RakshaRoot() {
			if (RakshaRoot.CreatedInstance!=null) 
				CreatedInstance(this); 
		}

		public void Register(RakshaDatabase table, bool replaceExisting = true) {
			if (table == null)
				return;			
			System.Type t = table.GetType();
			// Re-registering the same instance always succeeds. A different instance of an already
			// registered type throws unless replaceExisting is true.
			if (replaceExisting || !tablesByType.Contains(t) || tablesByType[t] == table) {
				tablesByType[t] = table;
			} else {
				throw new Exception("Another instance of database " + table.GetType().FullName + " already register in root (You must Unregister first)");
			}
		}

		public RakshaDatabase GetDb<T>() {
			Type t = typeof(T);
			RakshaDatabase db = tablesByType.Contains(t) ? (RakshaDatabase)tablesByType[t] : null;
			return db;
		}
	}
}
