// Stands in for the Unity engine: objects, game objects, components and the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public enum Space
	{
		World = 0,
		Self = 1
	}

	public class Object
	{
		static int s_NextId;

		int m_InstanceId = Interlocked.Increment(ref s_NextId);
		string m_Name = "";
		internal bool m_Destroyed;

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName()
		{
			return m_Name;
		}

		internal virtual void SetName(string value)
		{
			m_Name = value;
		}

		/// <summary>A copy of an asset (not a game object or component): all its fields, a new identity.</summary>
		internal Object CloneAsset()
		{
			Object copy = (Object)MemberwiseClone();
			copy.m_InstanceId = Interlocked.Increment(ref s_NextId);
			return copy;
		}

		internal static bool IsAlive(Object o)
		{
			return (object)o != null && !o.m_Destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xAlive = IsAlive(x);
			bool yAlive = IsAlive(y);
			// Any two references that are each null or destroyed compare equal here, even two
			// distinct destroyed objects; Unity compares instance IDs once both references are
			// non-null, so two distinct destroyed objects are unequal there.
			if (!xAlive || !yAlive)
			{
				return !xAlive && !yAlive;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return IsAlive(exists);
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (o == null && other != null && !(other is Object))
			{
				return false;
			}
			return this == o;
		}

		public override int GetHashCode()
		{
			return m_InstanceId;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		/// <summary>Destroys the object at the end of this frame, or t seconds from now.</summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			if ((object)obj == null)
			{
				return;
			}
			PlayerLoop.ScheduleDestroy(obj, t);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component)
			{
				go = ((Component)target).gameObject;
			}
			if ((object)go != null)
			{
				go.transform.root.gameObject.m_DontDestroyOnLoad = true;
			}
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original, null, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, null, true, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Clone(original, null, false, Vector3.zero, Quaternion.identity);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Cloner.Clone(original, null, true, position, rotation);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		/// <summary>A prefab loaded as an asset: it is not in the scene and gets no messages.</summary>
		internal bool m_IsAsset;
		internal bool m_DontDestroyOnLoad;

		/// <summary>
		/// Any layer number and any tag string are accepted in this stub, unlike Unity, which logs
		/// an error for a layer outside 0 to 31 and throws for a tag that is not defined.
		/// </summary>
		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			Init(name, false);
		}

		internal GameObject(string name, bool asset)
		{
			Init(name, asset);
		}

		void Init(string name, bool asset)
		{
			this.name = name;
			m_IsAsset = asset;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (!asset)
			{
				PlayerLoop.AddRoot(this);
			}
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public bool activeSelf
		{
			get { return m_ActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
				{
					if (!t.m_GameObject.m_ActiveSelf)
					{
						return false;
					}
				}
				return true;
			}
		}

		/// <summary>In the scene, active in the hierarchy and not destroyed: its scripts get messages.</summary>
		internal bool IsLive
		{
			get { return !m_Destroyed && !m_IsAsset && activeInHierarchy; }
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
			{
				return;
			}
			m_ActiveSelf = value;
			Lifecycle.Refresh(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			Lifecycle.Refresh(c);
			return c;
		}

		internal void Attach(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
			{
				if (c is T && !c.m_Destroyed)
				{
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (type.IsInstanceOfType(c) && !c.m_Destroyed)
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			Collect(this, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, List<T> list)
		{
			foreach (Component c in go.m_Components)
			{
				if (c is T && !c.m_Destroyed)
				{
					list.Add((T)(object)c);
				}
			}
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			CollectChildren(this, includeInactive, list);
			return list.ToArray();
		}

		static void CollectChildren<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy)
			{
				return;
			}
			Collect(go, list);
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
			{
				CollectChildren(child.m_GameObject, includeInactive, list);
			}
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
			{
				if (!t.m_GameObject.activeInHierarchy)
				{
					continue;
				}
				T c = t.m_GameObject.GetComponent<T>();
				if (c != null)
				{
					return c;
				}
			}
			return default(T);
		}

		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
			{
				if (includeInactive || t.m_GameObject.activeInHierarchy)
				{
					Collect(t.m_GameObject, list);
				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// An active object by name, or by path ("a/b" is a child b of an object a; a leading "/"
		/// starts at the scene's roots).
		/// </summary>
		public static GameObject Find(string name)
		{
			bool fromRoot = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject root in PlayerLoop.Roots())
			{
				GameObject found = fromRoot ? MatchPath(root, parts, 0) : FindIn(root, parts);
				if ((object)found != null)
				{
					return found;
				}
			}
			return null;
		}

		static GameObject FindIn(GameObject go, string[] parts)
		{
			if (!go.activeInHierarchy)
			{
				return null;
			}
			GameObject found = MatchPath(go, parts, 0);
			if ((object)found != null)
			{
				return found;
			}
			foreach (Transform child in go.m_Transform.m_Children)
			{
				found = FindIn(child.m_GameObject, parts);
				if ((object)found != null)
				{
					return found;
				}
			}
			return null;
		}

		static GameObject MatchPath(GameObject go, string[] parts, int index)
		{
			if (go.m_Destroyed || !go.activeInHierarchy || go.name != parts[index])
			{
				return null;
			}
			if (index == parts.Length - 1)
			{
				return go;
			}
			foreach (Transform child in go.m_Transform.m_Children)
			{
				GameObject found = MatchPath(child.m_GameObject, parts, index + 1);
				if ((object)found != null)
				{
					return found;
				}
			}
			return null;
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool received = false;
			foreach (Transform t in GetComponentsInChildren<Transform>())
			{
				received |= Messages.Send(t.m_GameObject, methodName, parameter);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
			}
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject
		{
			get { return m_GameObject; }
		}

		public Transform transform
		{
			get { return m_GameObject.m_Transform; }
		}

		internal override string GetName()
		{
			return m_GameObject.name;
		}

		internal override void SetName(string value)
		{
			m_GameObject.name = value;
		}

		public T GetComponent<T>()
		{
			return m_GameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return m_GameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return m_GameObject.GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return m_GameObject.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return m_GameObject.GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return m_GameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return m_GameObject.GetComponentInParent<T>();
		}

		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			return m_GameObject.GetComponentsInParent<T>(includeInactive);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			m_GameObject.BroadcastMessage(methodName, parameter, options);
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		Vector3 m_LocalPosition = Vector3.zero;
		Quaternion m_LocalRotation = Quaternion.identity;
		Vector3 m_LocalScale = Vector3.one;

		internal Transform()
		{
		}

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 position
		{
			get { return (object)m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = (object)m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return (object)m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = (object)m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		internal Vector3 lossyScale
		{
			get { return (object)m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
		}

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		internal Transform root
		{
			get
			{
				Transform t = this;
				while ((object)t.m_Parent != null)
				{
					t = t.m_Parent;
				}
				return t;
			}
		}

		/// <summary>Takes points from world space into this transform's local space.</summary>
		public Matrix4x4 worldToLocalMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.Scale(new Vector3(Div(1f, m_LocalScale.x), Div(1f, m_LocalScale.y), Div(1f, m_LocalScale.z)))
					* Matrix4x4.Rotate(Quaternion.Inverse(m_LocalRotation))
					* Matrix4x4.Translate(-m_LocalPosition);
				return (object)m_Parent == null ? m : m * m_Parent.worldToLocalMatrix;
			}
		}

		public int childCount
		{
			get { return m_Children.Count; }
		}

		public Transform GetChild(int index)
		{
			return m_Children[index];
		}

		/// <summary>The descendant at a path of child names ("Frame/Title"); null when there is none.</summary>
		public Transform Find(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.m_Children)
				{
					if (child.name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
				{
					return null;
				}
				current = next;
			}
			return current;
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		/// <summary>
		/// There is no check that parent is not this transform or one of its descendants, so such a
		/// call makes a cycle that the parent walks in position, root and activeInHierarchy never
		/// leave; Unity refuses to parent a transform under itself or its children.
		/// </summary>
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if ((object)parent == m_Parent)
			{
				return;
			}
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			GameObject go = m_GameObject;
			if ((object)m_Parent == null)
			{
				PlayerLoop.RemoveRoot(go);
			}
			else
			{
				m_Parent.m_Children.Remove(this);
			}
			m_Parent = parent;
			if ((object)parent == null)
			{
				if (!go.m_IsAsset && !go.m_Destroyed)
				{
					PlayerLoop.AddRoot(go);
				}
			}
			else
			{
				parent.m_Children.Add(this);
			}
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 parentScale = (object)parent == null ? Vector3.one : parent.lossyScale;
				m_LocalScale = new Vector3(Div(scale.x, parentScale.x), Div(scale.y, parentScale.y), Div(scale.z, parentScale.z));
			}
			Lifecycle.Refresh(go);
		}

		static float Div(float a, float b)
		{
			return b == 0f ? a : a / b;
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, position);
			return (object)m_Parent == null ? p : m_Parent.TransformPoint(p);
		}

		internal Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = (object)m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
			p = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
			return new Vector3(Div(p.x, m_LocalScale.x), Div(p.y, m_LocalScale.y), Div(p.z, m_LocalScale.z));
		}

		public void Rotate(Vector3 eulerAngles)
		{
			m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulerAngles);
		}

		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			if (relativeTo == Space.Self)
			{
				m_LocalRotation = m_LocalRotation * q;
			}
			else
			{
				rotation = q * rotation;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return m_Children.ToArray().GetEnumerator();
		}

		internal void CopyLocal(Transform from)
		{
			m_LocalPosition = from.m_LocalPosition;
			m_LocalRotation = from.m_LocalRotation;
			m_LocalScale = from.m_LocalScale;
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
				{
					return;
				}
				m_Enabled = value;
				Lifecycle.Refresh(this);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return m_Enabled && (object)m_GameObject != null && m_GameObject.IsLive; }
		}
	}

	/// <summary>
	/// Base of the game's scripts. Awake, OnEnable, Start, Update, LateUpdate, OnDisable and
	/// OnDestroy are found by name on the script's own methods (public or private) and called by
	/// the frame loop (<see cref="PlayerLoop"/>).
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_Started;
		internal bool m_OnEnableCalled;
		internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Coroutines.Start(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = Messages.Find(GetType(), methodName, false);
			if (m == null || m.GetParameters().Length != 0 || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Coroutines.Start(this, (IEnumerator)m.Invoke(this, null), methodName);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.m_Owner == this)
			{
				Coroutines.Stop(routine);
			}
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in m_Coroutines.ToArray())
			{
				if (c.m_Routine == routine)
				{
					Coroutines.Stop(c);
				}
			}
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in m_Coroutines.ToArray())
			{
				if (c.m_MethodName == methodName)
				{
					Coroutines.Stop(c);
				}
			}
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in m_Coroutines.ToArray())
			{
				Coroutines.Stop(c);
			}
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			PlayerLoop.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke(string methodName)
		{
			PlayerLoop.CancelInvoke(this, methodName);
		}
	}

	/// <summary>Finds and calls the Unity messages of scripts by name.</summary>
	internal static class Messages
	{
		static readonly Dictionary<(Type, string, bool), MethodInfo> s_Cache = new Dictionary<(Type, string, bool), MethodInfo>();

		/// <summary>The script's method of that name (its own or an ancestor's, any access), taking no argument or, when withArgument, preferably one.</summary>
		internal static MethodInfo Find(Type type, string name, bool withArgument)
		{
			var key = (type, name, withArgument);
			MethodInfo found;
			lock (s_Cache)
			{
				if (s_Cache.TryGetValue(key, out found))
				{
					return found;
				}
			}
			MethodInfo noArg = null;
			MethodInfo oneArg = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition)
					{
						continue;
					}
					int n = m.GetParameters().Length;
					if (n == 0 && noArg == null)
					{
						noArg = m;
					}
					else if (n == 1 && oneArg == null)
					{
						oneArg = m;
					}
				}
				if (noArg != null || oneArg != null)
				{
					break;
				}
			}
			found = withArgument ? (oneArg ?? noArg) : (noArg ?? oneArg);
			lock (s_Cache)
			{
				s_Cache[key] = found;
			}
			return found;
		}

		/// <summary>Calls the message on the script; exceptions are logged, as the player does. Returns what the method returned.</summary>
		internal static object Call(MonoBehaviour target, string name)
		{
			MethodInfo m = Find(target.GetType(), name, false);
			if (m == null || m.GetParameters().Length != 0)
			{
				return null;
			}
			return Invoke(target, m, null);
		}

		internal static object Invoke(MonoBehaviour target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			return null;
		}

		internal static bool Send(GameObject go, string name, object value)
		{
			bool received = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if ((object)b == null || b.m_Destroyed)
				{
					continue;
				}
				MethodInfo m = Find(b.GetType(), name, true);
				if (m == null)
				{
					continue;
				}
				received = true;
				object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
				Invoke(b, m, args);
			}
			return received;
		}
	}

	/// <summary>Awake, OnEnable, OnDisable and OnDestroy as objects enter, leave and change in the scene.</summary>
	internal static class Lifecycle
	{
		internal static void Refresh(GameObject go)
		{
			if (go.m_IsAsset)
			{
				return;
			}
			foreach (Component c in go.m_Components.ToArray())
			{
				Refresh(c);
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
			{
				Refresh(child.m_GameObject);
			}
		}

		internal static void Refresh(Component c)
		{
			Animation animation = c as Animation;
			if ((object)animation != null && (object)animation.m_GameObject != null && !animation.m_GameObject.m_IsAsset)
			{
				animation.Refresh();
			}
			Animator animator = c as Animator;
			if ((object)animator != null && (object)animator.m_GameObject != null && !animator.m_GameObject.m_IsAsset)
			{
				animator.Refresh();
			}
			MonoBehaviour b = c as MonoBehaviour;
			if ((object)b == null || b.m_Destroyed || (object)b.m_GameObject == null || b.m_GameObject.m_IsAsset)
			{
				return;
			}
			bool live = b.m_GameObject.IsLive;
			if (live && !b.m_Awoken)
			{
				b.m_Awoken = true;
				PlayerLoop.AddBehaviour(b);
				Messages.Call(b, "Awake");
				if (b.m_Destroyed)
				{
					return;
				}
				live = b.m_GameObject.IsLive;
			}
			if (live && b.m_Enabled && !b.m_OnEnableCalled)
			{
				b.m_OnEnableCalled = true;
				Messages.Call(b, "OnEnable");
			}
			else if (!(live && b.m_Enabled) && b.m_OnEnableCalled)
			{
				b.m_OnEnableCalled = false;
				Messages.Call(b, "OnDisable");
			}
			if (!live)
			{
				b.StopAllCoroutines();
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (!Object.IsAlive(obj))
			{
				return;
			}
			GameObject go = obj as GameObject;
			if ((object)go != null)
			{
				DestroyGameObject(go, true);
				return;
			}
			Component c = obj as Component;
			if ((object)c != null)
			{
				if (c is Transform)
				{
					Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
					return;
				}
				DestroyComponent(c);
				c.m_GameObject.m_Components.Remove(c);
				return;
			}
			obj.m_Destroyed = true;
		}

		static void DestroyGameObject(GameObject go, bool detach)
		{
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
			{
				DestroyGameObject(child.m_GameObject, false);
			}
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!(c is Transform))
				{
					DestroyComponent(c);
				}
			}
			go.m_Transform.m_Destroyed = true;
			go.m_Destroyed = true;
			if (detach)
			{
				Transform t = go.m_Transform;
				if ((object)t.m_Parent != null)
				{
					t.m_Parent.m_Children.Remove(t);
				}
				else
				{
					PlayerLoop.RemoveRoot(go);
				}
			}
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if ((object)b != null)
			{
				if (b.m_OnEnableCalled)
				{
					b.m_OnEnableCalled = false;
					Messages.Call(b, "OnDisable");
				}
				b.StopAllCoroutines();
				PlayerLoop.CancelInvoke(b, null);
				if (b.m_Awoken)
				{
					Messages.Call(b, "OnDestroy");
				}
				PlayerLoop.RemoveBehaviour(b);
			}
			c.m_Destroyed = true;
		}
	}
}
