/*
 * Base class for stored items, each tied to a RakshaRoot through which it finds registered
 * databases by type. Items start on the shared DefaultRoot unless given a root. Reading adopts the
 * input's root, and a deep copy round-trips through bytes while keeping the same root.
 */
using raksha;
using JsonFx.Json;


namespace raksha {
	public abstract class RakshaItem : ProtoItem {

		protected RakshaRoot _root;

		public static RakshaRoot DefaultRoot = new RakshaRoot();

		[JsonIgnore]
		public RakshaRoot Root
		{
			get 
			{
				return _root;
			}
		}

		public RakshaItem () {
			SetRoot (DefaultRoot);
		}

		public RakshaItem (RakshaRoot root) {
			SetRoot (root ?? DefaultRoot);			
		}

		public override void Read (ProtoInput input) {			
			_root = input.Root;
			base.Read (input);
		}

		/// <summary>
		/// Throws NoTableException, rather than returning null, when there is no root or no
		/// database is registered under exactly T.
		/// </summary>
		public T GetDb<T> () where T: RakshaDatabase {
			if (_root != null) {
				RakshaDatabase db = _root.GetDb<T>();
				if (db == null) {
					throw new NoTableException("Database '"+ typeof(T) + "' not found in RakshaRoot["+ _root.GetHashCode() +"], ensure database is registered to root for " + this);
				}
				return db as T;
			}
			throw new NoTableException("Database '"+ typeof(T) + "' not found as RakshaRoot is not set, ensure root is set and database is registered to root for " + this);
		}

		protected bool _IsPropertyDirty(object obj, string id) {
			return obj==null && !string.IsNullOrEmpty(id);
		}

		/// <summary>
		/// A null root is ignored, so an item's root is never cleared once set.
		/// </summary>
		public virtual RakshaItem SetRoot(RakshaRoot root) {
			if (root !=null ) {
				_root = root;
			}
			return this;
		}
			
		public override ProtoItem DeepCopy ()
		{
			return ProtoInput.FromBytes(ToBytes(128), this.GetType(), _root);
		}

	}

}
