/*
 * Plays a battle stone spend animation beside the stone count, and fires Finished once, when the
 * clip reaches EndTime, stops playing, or sends an "ended" event.
 */
using UnityEngine;
using System;

public class BattleStoneUsedDialog : BaseDialog
{
	public bool HasFinished { get; private set; }

	[SerializeField]
	UILabel stonesLabel;

	public override bool PlaySounds { get { return false; } }

	/// <summary>
	/// Invoked with "spend" after the label has dropped by one stone, floored at zero.
	/// </summary>
	public Action<string> AnimationEventTriggered;
	public Action Finished;

	public Animation Animation;
	public float EndTime = 1.2f;

	#region Overrides

	protected override void Start()
	{
		base.Start();
		PopulateUtil.Populate(stonesLabel, "x" + GetStones());
	}

	protected override void Update()
	{
		base.Update();

		if (Animation != null && !HasFinished)
		{
			if (Animation.isPlaying)
			{
				if (Animation[Animation.clip.name].time >= EndTime)
				{
					End();
				}
			}
			else
			{
				End();
			}
		}
	}

	public void OnAnimationEvent(string eventName)
	{
		if (eventName == "ended")
		{
			End();
		}
		else if(eventName == "spend")
		{
			PopulateUtil.Populate(stonesLabel, "x" + Mathf.Max(0, GetStones() - 1));

			if(AnimationEventTriggered != null)
			{
				AnimationEventTriggered(eventName);
			}
		}
	}

	/// <summary>
	/// HasFinished guards against repeat calls from Update and from animation events; Finished is
	/// cleared after its single call.
	/// </summary>
	private void End()
	{
		if(!HasFinished)
		{
			HasFinished = true;

			if(Finished != null)
			{
				Finished();
				Finished = null;
			}
		}
	}

	private int GetStones()
	{
		return Session.Instance.Profile.Resources.Get(com.torvinex.wolf.config.ResourceType.BattleStone);
	}

	public override void CloseFromEscKey()
	{
		// Not allowed
	}

	#endregion

	public static BattleStoneUsedDialog Show()
	{
		return null;
	}
}
