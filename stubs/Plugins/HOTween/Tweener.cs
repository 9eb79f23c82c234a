// Stand-in for HOTween's Tweener: moves named fields or properties of a target to end values.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	public class Tweener
	{
		class PropTween
		{
			public FieldInfo fieldInfo;
			public PropertyInfo property;
			public object start;
			public object end;

			public Type MemberType { get { return fieldInfo != null ? fieldInfo.FieldType : property.PropertyType; } }
		}

		internal readonly object target;
		readonly float duration;
		readonly EaseType easeType;
		readonly TweenCallbackWParms onComplete;
		readonly TweenCallbackWParms onUpdate;
		readonly List<PropTween> props = new List<PropTween>();
		float elapsed;
		bool started;
		internal bool killed;

		internal Tweener(object p_target, float p_duration, TweenParms p_parms)
		{
			target = p_target;
			duration = p_duration;
			easeType = p_parms.easeType;
			onComplete = p_parms.onComplete;
			onUpdate = p_parms.onUpdate;
			foreach (KeyValuePair<string, object> prop in p_parms.props)
			{
				PropTween tween = new PropTween();
				for (Type type = p_target.GetType(); type != null && tween.fieldInfo == null && tween.property == null; type = type.BaseType)
				{
					const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
					tween.property = type.GetProperty(prop.Key, flags);
					if (tween.property == null)
					{
						tween.fieldInfo = type.GetField(prop.Key, flags);
					}
				}
				if (tween.fieldInfo == null && tween.property == null)
				{
					Debug.LogWarning("HOTween: " + p_target.GetType().Name + " has no field or property " + prop.Key);
					continue;
				}
				tween.end = Convert(prop.Value, tween.MemberType);
				props.Add(tween);
			}
		}

		public void Kill()
		{
			killed = true;
		}

		/// <summary>
		/// Advances the tween by deltaTime; true once it has reached its end or was killed.
		/// </summary>
		internal bool Step(float deltaTime)
		{
			if (killed)
			{
				return true;
			}
			UnityEngine.Object unityTarget = target as UnityEngine.Object;
			if (!ReferenceEquals(unityTarget, null) && unityTarget == null)
			{
				killed = true;
				return true;
			}
			if (!started)
			{
				started = true;
				foreach (PropTween prop in props)
				{
					prop.start = prop.fieldInfo != null ? prop.fieldInfo.GetValue(target) : prop.property.GetValue(target, null);
				}
			}
			elapsed += deltaTime;
			bool finished = elapsed >= duration;
			float t = finished ? 1f : Ease(easeType, elapsed / duration);
			foreach (PropTween prop in props)
			{
				object value = finished ? prop.end : Lerp(prop.start, prop.end, t);
				if (prop.fieldInfo != null)
				{
					prop.fieldInfo.SetValue(target, value);
				}
				else
				{
					prop.property.SetValue(target, value, null);
				}
			}
			if (onUpdate != null)
			{
				onUpdate(new TweenEvent());
			}
			if (finished)
			{
				killed = true;
				if (onComplete != null)
				{
					onComplete(new TweenEvent());
				}
			}
			return finished;
		}

		static object Convert(object value, Type type)
		{
			if (value != null && value.GetType() != type && value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
			{
				return System.Convert.ChangeType(value, type);
			}
			return value;
		}

		static object Lerp(object from, object to, float t)
		{
			if (to is Color)
			{
				Color a = (Color)from;
				Color b = (Color)to;
				return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
			}
			if (to is Vector3)
			{
				Vector3 a = (Vector3)from;
				Vector3 b = (Vector3)to;
				return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
			}
			if (to is int || to is long)
			{
				double a = System.Convert.ToDouble(from);
				return System.Convert.ChangeType(Math.Round(a + (System.Convert.ToDouble(to) - a) * t), to.GetType());
			}
			if (to is float || to is double)
			{
				double a = System.Convert.ToDouble(from);
				return System.Convert.ChangeType(a + (System.Convert.ToDouble(to) - a) * t, to.GetType());
			}
			// Any value that is not a Color, a Vector3 or a number keeps its start value until the
			// last step and then jumps to the end value in this stub, unlike HOTween, whose
			// plug-ins interpolate types such as Vector2, Quaternion, Rect and string.
			return t < 1f ? from : to;
		}

		static float Ease(EaseType ease, float t)
		{
			switch (ease)
			{
			case EaseType.EaseInOutQuad:
				return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
			case EaseType.EaseInCirc:
				return 1f - (float)Math.Sqrt(1f - t * t);
			case EaseType.EaseInOutSine:
				return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
			case EaseType.EaseOutCubic:
				return (t - 1f) * (t - 1f) * (t - 1f) + 1f;
			case EaseType.EaseOutBack:
				const float s = 1.70158f;
				return (t - 1f) * (t - 1f) * ((s + 1f) * (t - 1f) + s) + 1f;
			// Any ease type other than the five above gets the EaseOutQuad curve in this stub,
			// unlike HOTween, which gives each EaseType its own curve.
			default:
				return -t * (t - 2f);
			}
		}
	}
}
