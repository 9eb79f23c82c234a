// Stand-in for HOTween's HOTween: starts, finds and kills tweens, and steps them on the frame loop.
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween
{
	public class HOTween
	{
		/// <summary>
		/// Steps every running tween once a frame.
		/// </summary>
		class HOTweenDriver : MonoBehaviour
		{
			void Update()
			{
				Step(Time.deltaTime);
			}
		}

		static readonly List<object> running = new List<object>();
		static HOTweenDriver driver;

		public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
		{
			Tweener tweener = new Tweener(p_target, p_duration, p_parms);
			Add(tweener);
			return tweener;
		}

		public static Tweener To(object p_target, float p_duration, string p_propName, object p_endVal)
		{
			return To(p_target, p_duration, new TweenParms().Prop(p_propName, p_endVal));
		}

		/// <summary>
		/// This stub returns nothing, unlike HOTween, whose Kill returns the number of tweens it
		/// killed.
		/// </summary>
		public static void Kill(object p_target)
		{
			foreach (object tween in running)
			{
				Tweener tweener = tween as Tweener;
				if (tweener != null && tweener.target == p_target)
				{
					tweener.Kill();
				}
				Sequence sequence = tween as Sequence;
				if (sequence != null && sequence.Targets(p_target))
				{
					sequence.Kill();
				}
			}
		}

		public static bool IsTweening(object p_target)
		{
			foreach (object tween in running)
			{
				Tweener tweener = tween as Tweener;
				if (tweener != null && !tweener.killed && tweener.target == p_target)
				{
					return true;
				}
				Sequence sequence = tween as Sequence;
				if (sequence != null && !sequence.killed && sequence.Targets(p_target))
				{
					return true;
				}
			}
			return false;
		}

		internal static void Add(object tween)
		{
			if (driver == null)
			{
				GameObject go = new GameObject("HOTween");
				Object.DontDestroyOnLoad(go);
				driver = go.AddComponent<HOTweenDriver>();
			}
			if (!running.Contains(tween))
			{
				running.Add(tween);
			}
		}

		internal static void Remove(object tween)
		{
			running.Remove(tween);
		}

		static void Step(float deltaTime)
		{
			foreach (object tween in running.ToArray())
			{
				Tweener tweener = tween as Tweener;
				bool done = tweener != null ? tweener.Step(deltaTime) : ((Sequence)tween).Step(deltaTime);
				if (done)
				{
					running.Remove(tween);
				}
			}
		}
	}
}
