// Stands in for the Unity engine: rendering, animation, particles, physics, input, immediate GUI, downloads and Android bridges, which keep the values set on them and draw, play or fetch nothing; a clip played by an animation or animator only calls its events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute
	{
		public readonly string header;

		public HeaderAttribute(string header)
		{
			this.header = header;
		}
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class TooltipAttribute : Attribute
	{
		public readonly string tooltip;

		public TooltipAttribute(string tooltip)
		{
			this.tooltip = tooltip;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}

	public enum WrapMode
	{
		Once = 1,
		Loop = 2,
		PingPong = 4,
		Default = 0,
		ClampForever = 8,
		Clamp = 1
	}

	/// <summary>A call the clip makes at its time: the function of that name on the playing object's scripts, given the parameter its argument's type takes.</summary>
	public class AnimationEvent
	{
		public float time;
		public string functionName = "";
		public string stringParameter = "";
		public float floatParameter;
		public int intParameter;
	}

	public sealed class AnimationClip : Object
	{
		/// <summary>In seconds.</summary>
		[SerializeField] public float length;
		[SerializeField] public WrapMode wrapMode;
		[SerializeField] public AnimationEvent[] events = new AnimationEvent[0];

		/// <summary>Calls on the object the events whose time the clip's play passed, after from up to to (play time, which runs on past the length when the clip loops).</summary>
		internal void FireEvents(GameObject go, float from, float to, bool loops)
		{
			foreach (AnimationEvent e in events)
			{
				for (float t = e.time; t <= to; t += length)
				{
					if (t > from)
					{
						Fire(go, e);
					}
					if (!loops || length <= 0f)
					{
						break;
					}
				}
			}
		}

		static void Fire(GameObject go, AnimationEvent e)
		{
			bool received = false;
			foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
			{
				System.Reflection.MethodInfo m = Messages.Find(b.GetType(), e.functionName, true);
				if (m == null)
				{
					continue;
				}
				received = true;
				System.Reflection.ParameterInfo[] parameters = m.GetParameters();
				object argument = null;
				if (parameters.Length == 1)
				{
					Type type = parameters[0].ParameterType;
					argument = type == typeof(int) ? e.intParameter : type == typeof(float) ? e.floatParameter : type == typeof(string) ? e.stringParameter : type == typeof(AnimationEvent) ? (object)e : null;
				}
				Messages.Invoke(b, m, parameters.Length == 0 ? null : new object[] { argument });
			}
			if (!received)
			{
				Debug.LogError("AnimationEvent '" + e.functionName + "' has no receiver!");
			}
		}
	}

	/// <summary>A clip's playback in an Animation: its time runs on with the frame loop's time while it plays.</summary>
	public sealed class AnimationState
	{
		internal readonly Animation m_Animation;
		internal bool m_Playing;
		float m_Time;
		float m_SetAt;
		float m_EventsDoneTo;

		internal AnimationState(Animation animation, AnimationClip clip, string name)
		{
			m_Animation = animation;
			this.clip = clip;
			this.name = name;
			wrapMode = clip.wrapMode;
		}

		public AnimationClip clip;
		public string name;
		public float speed = 1f;
		public WrapMode wrapMode;

		internal bool enabled
		{
			get { return m_Playing; }
			set
			{
				time = time;
				m_Playing = value;
			}
		}

		internal float length
		{
			get { return clip.length; }
		}

		public float time
		{
			get { return m_Playing ? m_Time + (Time.time - m_SetAt) * speed : m_Time; }
			set
			{
				m_Time = value;
				m_SetAt = Time.time;
			}
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 1f; }
			set { time = value * length; }
		}

		public float normalizedSpeed
		{
			get { return length > 0f ? speed / length : speed; }
			set { speed = value * length; }
		}

		/// <summary>Calls the events that the play passed since the last step; false once the clip stopped.</summary>
		internal bool StepEvents()
		{
			if (!m_Playing)
			{
				return false;
			}
			WrapMode mode = wrapMode == WrapMode.Default ? m_Animation.wrapMode : wrapMode;
			bool loops = mode == WrapMode.Loop || mode == WrapMode.PingPong;
			float to = loops ? time : Mathf.Min(time, length);
			if (speed >= 0f && to > m_EventsDoneTo)
			{
				float from = m_EventsDoneTo;
				m_EventsDoneTo = to;
				clip.FireEvents(m_Animation.gameObject, from, to, loops);
			}
			return IsPlaying;
		}

		/// <summary>The play starts again from its time now: an event at that time is still to come.</summary>
		internal void ResetEvents()
		{
			m_EventsDoneTo = time - 0.0001f;
		}

		/// <summary>A clip that plays once stops at its end; looping and clamped ones play until stopped.</summary>
		internal bool IsPlaying
		{
			get
			{
				if (!m_Playing)
				{
					return false;
				}
				WrapMode mode = wrapMode == WrapMode.Default ? m_Animation.wrapMode : wrapMode;
				if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever)
				{
					return true;
				}
				float t = time;
				if (speed >= 0f ? t >= length : t <= 0f)
				{
					m_Playing = false;
					m_Time = speed >= 0f ? 0f : length;
					return false;
				}
				return true;
			}
		}
	}

	public enum AnimationCullingType
	{
		AlwaysAnimate = 0,
		BasedOnRenderers = 1
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		[SerializeField] AnimationClip m_Animation;
		[SerializeField] AnimationClip[] m_Animations = new AnimationClip[0];
		[SerializeField] bool m_PlayAutomatically = true;
		[SerializeField] WrapMode m_WrapMode;
		[SerializeField] AnimationCullingType m_CullingType;
		Dictionary<string, AnimationState> m_States;
		bool m_Live;
		static readonly List<Animation> s_Playing = new List<Animation>();

		public AnimationClip clip
		{
			get { return m_Animation; }
			set { m_Animation = value; }
		}

		public bool playAutomatically
		{
			get { return m_PlayAutomatically; }
			set { m_PlayAutomatically = value; }
		}

		internal WrapMode wrapMode
		{
			get { return m_WrapMode; }
		}

		public AnimationCullingType cullingType
		{
			get { return m_CullingType; }
			set { m_CullingType = value; }
		}

		Dictionary<string, AnimationState> States
		{
			get
			{
				if (m_States == null)
				{
					m_States = new Dictionary<string, AnimationState>();
					foreach (AnimationClip c in m_Animations)
					{
						if ((object)c != null && !m_States.ContainsKey(c.name))
						{
							m_States[c.name] = new AnimationState(this, c, c.name);
						}
					}
					if ((object)m_Animation != null && !m_States.ContainsKey(m_Animation.name))
					{
						m_States[m_Animation.name] = new AnimationState(this, m_Animation, m_Animation.name);
					}
				}
				return m_States;
			}
		}

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				return States.TryGetValue(name, out state) ? state : null;
			}
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState state = this[name];
			return state == null ? null : state.clip;
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in States.Values)
				{
					if (s.IsPlaying)
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState state = this[name];
			return state != null && state.IsPlaying;
		}

		public bool Play()
		{
			return (object)m_Animation != null && Play(m_Animation.name);
		}

		/// <summary>Plays the clip from its start and stops the others; false when there is no such clip.</summary>
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null)
			{
				return false;
			}
			bool wasPlaying = state.IsPlaying;
			foreach (AnimationState s in States.Values)
			{
				if (s != state)
				{
					s.enabled = false;
				}
			}
			if (!wasPlaying)
			{
				state.enabled = false;
				state.time = state.speed >= 0f ? 0f : state.length;
				state.ResetEvents();
			}
			state.enabled = true;
			if (!s_Playing.Contains(this))
			{
				s_Playing.Add(this);
			}
			return true;
		}

		/// <summary>As it comes alive, an animation that plays automatically plays its clip.</summary>
		internal void Refresh()
		{
			bool live = isActiveAndEnabled;
			if (live && !m_Live && m_PlayAutomatically)
			{
				Play();
			}
			m_Live = live;
		}

		/// <summary>The frame loop's step: each playing clip calls the events it passed.</summary>
		internal static void StepAll()
		{
			foreach (Animation a in s_Playing.ToArray())
			{
				bool playing = false;
				if (a.isActiveAndEnabled)
				{
					foreach (AnimationState s in a.States.Values)
					{
						playing |= s.StepEvents();
					}
				}
				if (!playing)
				{
					s_Playing.Remove(a);
				}
			}
		}

		internal static void Clear()
		{
			s_Playing.Clear();
		}

		public void CrossFade(string animation, float fadeLength)
		{
			Play(animation);
		}

		public void Stop()
		{
			foreach (AnimationState s in States.Values)
			{
				s.enabled = false;
				s.time = 0f;
			}
		}

		public void Rewind()
		{
			foreach (AnimationState s in States.Values)
			{
				s.time = 0f;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return new List<AnimationState>(States.Values).GetEnumerator();
		}
	}

	public enum AnimatorControllerParameterType
	{
		Float = 1,
		Int = 3,
		Bool = 4,
		Trigger = 9
	}

	[Serializable]
	public class AnimatorControllerParameter
	{
		public string name = "";
		public AnimatorControllerParameterType type;
	}

	public class RuntimeAnimatorController : Object
	{
		[SerializeField] AnimationClip[] m_AnimationClips = new AnimationClip[0];
		[SerializeField] internal AnimatorControllerParameter[] m_Parameters = new AnimatorControllerParameter[0];

		public virtual AnimationClip[] animationClips
		{
			get { return m_AnimationClips; }
		}

		internal virtual AnimatorControllerParameter[] Parameters
		{
			get { return m_Parameters; }
		}
	}

	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		[SerializeField] RuntimeAnimatorController m_Controller;

		public AnimatorOverrideController()
		{
		}

		public AnimatorOverrideController(RuntimeAnimatorController controller)
		{
			m_Controller = controller;
		}

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return m_Controller; }
			set { m_Controller = value; }
		}

		public override AnimationClip[] animationClips
		{
			get { return (object)m_Controller != null ? m_Controller.animationClips : new AnimationClip[0]; }
		}

		internal override AnimatorControllerParameter[] Parameters
		{
			get { return (object)m_Controller != null ? m_Controller.Parameters : new AnimatorControllerParameter[0]; }
		}
	}

	/// <summary>An animator state; the default one (no state) has no name.</summary>
	public struct AnimatorStateInfo
	{
		string m_Name;

		public bool IsName(string name)
		{
			return m_Name != null && m_Name == name;
		}
	}

	/// <summary>Keeps the parameters its controller defines. Of the controller's clips it plays the first (its entry state) from when it comes alive, and that clip's events are called as its play passes them, on the frame loop and on Update.</summary>
	public class Animator : Behaviour
	{
		[SerializeField] RuntimeAnimatorController m_Controller;
		[SerializeField] float m_Speed = 1f;
		readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
		float m_ClipTime;
		bool m_Live;
		static readonly List<Animator> s_Live = new List<Animator>();

		public bool logWarnings = true;

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return m_Controller; }
			set
			{
				m_Controller = value;
				m_Values.Clear();
			}
		}

		public float speed
		{
			get { return m_Speed; }
			set { m_Speed = value; }
		}

		public bool isInitialized
		{
			get { return (object)m_Controller != null && isActiveAndEnabled; }
		}

		public AnimatorControllerParameter[] parameters
		{
			get { return (object)m_Controller != null ? (AnimatorControllerParameter[])m_Controller.Parameters.Clone() : new AnimatorControllerParameter[0]; }
		}

		AnimatorControllerParameter Find(string name, AnimatorControllerParameterType type)
		{
			if ((object)m_Controller != null)
			{
				foreach (AnimatorControllerParameter p in m_Controller.Parameters)
				{
					if (p.name == name && p.type == type)
					{
						return p;
					}
				}
			}
			if (logWarnings)
			{
				Debug.LogWarning("Parameter '" + name + "' does not exist.");
			}
			return null;
		}

		void Set(string name, AnimatorControllerParameterType type, object value)
		{
			if (Find(name, type) != null)
			{
				m_Values[name] = value;
			}
		}

		public void SetFloat(string name, float value)
		{
			Set(name, AnimatorControllerParameterType.Float, value);
		}

		public void SetBool(string name, bool value)
		{
			Set(name, AnimatorControllerParameterType.Bool, value);
		}

		public bool GetBool(string name)
		{
			object value;
			return Find(name, AnimatorControllerParameterType.Bool) != null && m_Values.TryGetValue(name, out value) && (bool)value;
		}

		public void SetTrigger(string name)
		{
			Set(name, AnimatorControllerParameterType.Trigger, true);
		}

		public void SetInteger(string name, int value)
		{
			Set(name, AnimatorControllerParameterType.Int, value);
		}

		/// <summary>The state playing on the layer: none, as no clips play here.</summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo();
		}

		/// <summary>Steps the state machine: the entry clip plays on, and with no states to move through, triggers set before are used up.</summary>
		public void Update(float deltaTime)
		{
			if ((object)m_Controller == null)
			{
				return;
			}
			Advance(deltaTime);
			foreach (AnimatorControllerParameter p in m_Controller.Parameters)
			{
				if (p.type == AnimatorControllerParameterType.Trigger)
				{
					m_Values.Remove(p.name);
				}
			}
		}

		public void Rebind()
		{
			m_Values.Clear();
		}

		void Advance(float deltaTime)
		{
			AnimationClip[] clips = (object)m_Controller == null ? null : m_Controller.animationClips;
			if (clips == null || clips.Length == 0 || (object)clips[0] == null)
			{
				return;
			}
			AnimationClip clip = clips[0];
			bool loops = clip.wrapMode == WrapMode.Loop || clip.wrapMode == WrapMode.PingPong;
			float to = m_ClipTime + deltaTime * m_Speed;
			if (!loops)
			{
				to = Mathf.Min(to, clip.length);
			}
			if (to > m_ClipTime)
			{
				float from = m_ClipTime;
				m_ClipTime = to;
				clip.FireEvents(gameObject, from, to, loops);
			}
		}

		/// <summary>As it comes alive, the entry clip starts again from its beginning.</summary>
		internal void Refresh()
		{
			bool live = isActiveAndEnabled;
			if (live && !m_Live)
			{
				m_ClipTime = -0.0001f;
				s_Live.Add(this);
			}
			else if (!live && m_Live)
			{
				s_Live.Remove(this);
			}
			m_Live = live;
		}

		/// <summary>The frame loop's step of the animators alive.</summary>
		internal static void StepAll()
		{
			foreach (Animator a in s_Live.ToArray())
			{
				if (a.isActiveAndEnabled)
				{
					a.Advance(Time.deltaTime);
				}
				else
				{
					a.m_Live = false;
					s_Live.Remove(a);
				}
			}
		}

		internal static void Clear()
		{
			s_Live.Clear();
		}
	}

	public class Shader : Object
	{
	}

	public class Texture : Object
	{
		[SerializeField] internal int m_Width;
		[SerializeField] internal int m_Height;

		public int width
		{
			get { return m_Width; }
		}

		public int height
		{
			get { return m_Height; }
		}
	}

	public enum TextureFormat
	{
		ARGB32 = 5
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
		{
			m_Width = width;
			m_Height = height;
		}

		/// <summary>Copies pixels from the active render target; headless, there are none to copy.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		public void Apply()
		{
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;

		internal RenderTexture(int width, int height)
		{
			m_Width = width;
			m_Height = height;
		}

		public static RenderTexture GetTemporary(int width, int height)
		{
			return GetTemporary(width, height, 0);
		}

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
		{
			return new RenderTexture(width, height);
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
			if ((object)temp != null)
			{
				temp.m_Destroyed = true;
			}
		}

		public void DiscardContents()
		{
		}
	}

	public class Material : Object
	{
		[SerializeField] Shader m_Shader;
		[SerializeField] Texture m_MainTexture;
		readonly Dictionary<string, object> m_Properties = new Dictionary<string, object>();

		internal Material(Material source)
		{
			m_Shader = source.m_Shader;
			m_MainTexture = source.m_MainTexture;
			foreach (KeyValuePair<string, object> p in source.m_Properties)
			{
				m_Properties[p.Key] = p.Value;
			}
			name = source.name;
		}

		public Shader shader
		{
			get { return m_Shader; }
			set { m_Shader = value; }
		}

		public Texture mainTexture
		{
			get { return m_MainTexture; }
			set { m_MainTexture = value; }
		}

		public void SetTexture(string name, Texture value)
		{
			if (name == "_MainTex")
			{
				m_MainTexture = value;
			}
			m_Properties[name] = value;
		}

		public void SetVector(string name, Vector4 value)
		{
			m_Properties[name] = value;
		}
	}

	public sealed class Sprite : Object
	{
	}

	public sealed class Mesh : Object
	{
		[SerializeField] Bounds m_Bounds;

		public Bounds bounds
		{
			get { return m_Bounds; }
		}
	}

	public class Renderer : Component
	{
		[SerializeField] Material[] m_Materials = new Material[0];
		[SerializeField] bool m_Enabled = true;
		bool m_Instanced;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		/// <summary>The renderer's own copies of its materials (made on first use), as the player does.</summary>
		public Material[] materials
		{
			get
			{
				if (!m_Instanced)
				{
					m_Instanced = true;
					for (int i = 0; i < m_Materials.Length; i++)
					{
						if ((object)m_Materials[i] != null)
						{
							m_Materials[i] = new Material(m_Materials[i]);
						}
					}
				}
				return (Material[])m_Materials.Clone();
			}
			set
			{
				m_Materials = value ?? new Material[0];
				m_Instanced = true;
			}
		}

		public Material material
		{
			get
			{
				Material[] all = materials;
				return all.Length > 0 ? all[0] : null;
			}
			set
			{
				if (m_Materials.Length == 0)
				{
					m_Materials = new Material[1];
				}
				m_Materials[0] = value;
			}
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
	}

	public sealed class MeshFilter : Component
	{
		[SerializeField] Mesh m_Mesh;

		public Mesh sharedMesh
		{
			get { return m_Mesh; }
		}

		public Mesh mesh
		{
			get { return m_Mesh; }
		}
	}

	/// <summary>Projects points with its transform and field of view onto a screen of Screen's size; renders nothing.</summary>
	public sealed class Camera : Behaviour
	{
		[SerializeField] float m_FieldOfView = 60f;

		public float fieldOfView
		{
			get { return m_FieldOfView; }
			set { m_FieldOfView = value; }
		}

		float aspect
		{
			get { return (float)Screen.width / Screen.height; }
		}

		/// <summary>x and y from 0 to 1 across the view, z the distance in front of the camera.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
			float h = 2f * (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
			if (local.z == 0f)
			{
				return new Vector3(0.5f, 0.5f, 0f);
			}
			return new Vector3(0.5f + local.x / (local.z * h * aspect), 0.5f + local.y / (local.z * h), local.z);
		}

		/// <summary>The point of the world at x and y (0 to 1) across the view, z in front of the camera.</summary>
		public Vector3 ViewportToWorldPoint(Vector3 viewport)
		{
			Transform t = transform;
			float h = 2f * (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 local = new Vector3((viewport.x - 0.5f) * viewport.z * h * aspect, (viewport.y - 0.5f) * viewport.z * h, viewport.z);
			return t.position + t.rotation * local;
		}

		/// <summary>In pixels of the screen, z the distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 viewport = WorldToViewportPoint(position);
			return new Vector3(viewport.x * Screen.width, viewport.y * Screen.height, viewport.z);
		}
	}

	public sealed class ParticleSystem : Component
	{
		[SerializeField] bool m_EnableEmission = true;
		bool m_Playing;

		public bool enableEmission
		{
			get { return m_EnableEmission; }
			set { m_EnableEmission = value; }
		}

		public void Play()
		{
			m_Playing = true;
		}

		public void Pause()
		{
			m_Playing = false;
		}

		public void Stop()
		{
			m_Playing = false;
		}
	}

	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}
	}

	public sealed class BoxCollider : Collider
	{
	}

	public static class GL
	{
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
		{
		}
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest, Material mat)
		{
		}
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
	}

	/// <summary>
	/// Headless: no touches, and a pointer that stays up at the screen's corner unless the host
	/// moves and presses it with <see cref="SetMouse"/>, as a player's mouse would.
	/// </summary>
	public static class Input
	{
		static Vector3 s_MousePosition;
		static bool s_MouseHeld;
		static int s_MouseChangedFrame = -1;

		public static Vector3 mousePosition
		{
			get { return s_MousePosition; }
		}

		/// <summary>
		/// Puts the pointer at a point of the screen, pressing or releasing its first button; a press
		/// or release shows in the next frame.
		/// </summary>
		public static void SetMouse(Vector3 position, bool pressed)
		{
			s_MousePosition = position;
			if (pressed != s_MouseHeld)
			{
				s_MouseHeld = pressed;
				s_MouseChangedFrame = Time.frameCount + 1;
			}
		}

		internal static void Reset()
		{
			s_MousePosition = Vector3.zero;
			s_MouseHeld = false;
			s_MouseChangedFrame = -1;
		}

		public static Vector2 mouseScrollDelta
		{
			get { return Vector2.zero; }
		}

		public static int touchCount
		{
			get { return 0; }
		}

		public static Touch[] touches
		{
			get { return new Touch[0]; }
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && s_MouseHeld;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && s_MouseHeld && s_MouseChangedFrame == Time.frameCount;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && !s_MouseHeld && s_MouseChangedFrame == Time.frameCount;
		}
	}

	/// <summary>Immediate-mode GUI: headless, nothing is drawn and no button is ever pressed.</summary>
	public static class GUI
	{
		public static Color color = Color.white;

		public static void Label(Rect position, string text)
		{
		}
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption()
		{
		}
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float width)
		{
			return new GUILayoutOption();
		}

		public static GUILayoutOption Height(float height)
		{
			return new GUILayoutOption();
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return false;
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
		}

		public static void BeginArea(Rect screenRect)
		{
		}

		public static void EndArea()
		{
		}

		public static void BeginHorizontal(params GUILayoutOption[] options)
		{
		}

		public static void EndVertical()
		{
		}

		public static void FlexibleSpace()
		{
		}
	}

	/// <summary>
	/// A download. file:// URLs read the local file; nothing is fetched over the network, so any
	/// other URL ends with an error, as on a device without a connection to it.
	/// </summary>
	public class WWW : IDisposable
	{
		byte[] m_Bytes;
		string m_Error;

		public WWW(string url)
		{
			if (url.StartsWith("file://"))
			{
				string path = Uri.UnescapeDataString(url.Substring("file://".Length));
				if (File.Exists(path))
				{
					m_Bytes = File.ReadAllBytes(path);
				}
				else
				{
					m_Error = "Couldn't open file " + path;
				}
			}
			else
			{
				m_Error = "Cannot connect to destination host";
			}
		}

		public bool isDone
		{
			get { return true; }
		}

		public float progress
		{
			get { return 1f; }
		}

		public string error
		{
			get { return m_Error; }
		}

		public byte[] bytes
		{
			get { return m_Bytes ?? new byte[0]; }
		}

		public void Dispose()
		{
		}
	}

	public sealed class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message)
		{
		}
	}

	/// <summary>The player runs without a Java VM: no Java class can be found.</summary>
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args)
		{
			throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
		}

		internal AndroidJavaObject()
		{
		}

		public void Call(string methodName, params object[] args)
		{
			throw new AndroidJavaException("java.lang.NoSuchMethodError: " + methodName);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			throw new AndroidJavaException("java.lang.NoSuchMethodError: " + methodName);
		}

		public void CallStatic(string methodName, params object[] args)
		{
			throw new AndroidJavaException("java.lang.NoSuchMethodError: " + methodName);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			throw new AndroidJavaException("java.lang.NoSuchMethodError: " + methodName);
		}

		public T GetStatic<T>(string fieldName)
		{
			throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName);
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
			throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
		}
	}

	/// <summary>The player runs without a Java VM: attaching and exception checks do nothing.</summary>
	public static class AndroidJNI
	{
		public static int AttachCurrentThread()
		{
			return -1;
		}

		public static IntPtr ExceptionOccurred()
		{
			return IntPtr.Zero;
		}

		public static void ExceptionDescribe()
		{
		}

		public static void ExceptionClear()
		{
		}
	}
}
