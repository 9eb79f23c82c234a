// Stand-in for HOTween's Sequence: plays its appended tweens one after another.
using System.Collections.Generic;

namespace Holoville.HOTween
{
	public class Sequence
	{
		readonly List<Tweener> items = new List<Tweener>();
		int current;
		internal bool killed;

		public void Append(Tweener p_twMember)
		{
			HOTween.Remove(p_twMember);
			items.Add(p_twMember);
		}

		public void Play()
		{
			HOTween.Add(this);
		}

		public void Kill()
		{
			killed = true;
		}

		internal bool Targets(object target)
		{
			foreach (Tweener item in items)
			{
				if (item.target == target)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Advances the playing tween by deltaTime; true once the last one has ended or it was killed.
		/// </summary>
		internal bool Step(float deltaTime)
		{
			while (!killed && current < items.Count)
			{
				if (!items[current].Step(deltaTime))
				{
					return false;
				}
				current++;
				deltaTime = 0f;
			}
			return true;
		}
	}
}
