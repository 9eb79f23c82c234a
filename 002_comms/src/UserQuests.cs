/*
 * Tracks the player's quest progress. UserQuests loads the completed-quest records from the player
 * data, builds a RequirementQuestStatus for each requirement quest in the shared config, and links
 * each status back to itself through SetParent. Each status asks UserQuests whether its quest is
 * completed and reads live progress from the session's requirement context. Completing a quest
 * only enqueues a command, while AddCompletedQuest records a completed quest and fires OnChanged.
 */
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.wolf.commands;

public abstract class QuestStatus {
    public QuestTemplate Template { get; protected set; }
    protected UserQuests userQuests;
    public QuestStatus(QuestTemplate template) {
        Template = template;
    }

    /// <summary>
    /// Must be called before IsCompleted or CanComplete, since both ask the parent UserQuests for
    /// the completed list.
    /// </summary>
    public virtual void SetParent(UserQuests userQuests) {
        this.userQuests = userQuests;
    }

    public virtual bool IsCompleted() {
        return userQuests.IsQuestCompleted(Template);
    }

    public abstract bool CanComplete();

    /// <summary>
    /// Only enqueues the completion command; the quest counts as completed once the parent's
    /// completed list holds its id.
    /// </summary>
    public virtual void Complete() {
        if(!IsCompleted()) {
            comms.CompleteQuestCommand.CreateAndEnqueue(Template);            
        }
    }

    /// <summary>
    /// Gives the ratio of current to goal as a rounded whole percent: current 3 of goal 4 gives
    /// 0.75 * 100 = 75. Progress past the goal is not clamped, so 6 of 4 gives 150.
    /// </summary>
    public int GetPercentageProgress() {
        return Mathf.RoundToInt((float)GetCurrentProgress() / (float)GetGoalProgress() * 100);
    }

    public abstract int GetGoalProgress();
    public abstract int GetCurrentProgress();

}

public class RequirementQuestStatus : QuestStatus {
    BasePredicate predicate;
    private int goalProgress;

    public RequirementQuestStatus(RequirementQuest template) : base(template) {
        predicate = BasePredicate.Create(template.requirement);
    }

    /// <summary>
    /// The goal is read once when the status is attached and cached; without a predicate it stays
    /// 0.
    /// </summary>
    public override void SetParent(UserQuests userQuests) {
        base.SetParent(userQuests);
        if (predicate != null) {
            goalProgress = predicate.GetGoalProgress();
        }
    }

    public override int GetGoalProgress() {
        return goalProgress;
    }

    /// <summary>
    /// Evaluated on each call against the current session's requirement context, so it follows the
    /// player's state without being cached.
    /// </summary>
    public override int GetCurrentProgress() {
        if(predicate != null) {
            return predicate.GetCurrentProgress(Session.Instance.RequirementContext);            
        }
        return 0;
    }

    public override bool CanComplete() {
        return !IsCompleted() && GetCurrentProgress() >= goalProgress;
    }
}

/// <summary>
/// The player's quests: a status for each requirement quest of the config, and the quests already
/// completed (kept in the profile). OnChanged fires when a quest completes and after any change of
/// state that may move quests on.
/// </summary>
public class UserQuests : PlayerComponent
{
	private readonly Dictionary<string, QuestStatus> statuses = new Dictionary<string, QuestStatus>();
	private readonly List<CompletedQuestTO> completed = new List<CompletedQuestTO>();

	public event Action OnChanged;

	/// <summary>
	/// Rebuilds both collections from scratch on each load. Only RequirementQuest templates get a
	/// status, so GetQuestStatus returns null for any other kind of quest.
	/// </summary>
	public override void PopulateFromTO(PlayerTO to)
	{
		completed.Clear();
		if (to.profileExtra != null && to.profileExtra.completedQuests != null)
		{
			completed.AddRange(to.profileExtra.completedQuests);
		}
		statuses.Clear();
		foreach (QuestTemplate template in Config.Shared.quests)
		{
			RequirementQuest requirementQuest = template as RequirementQuest;
			if (requirementQuest != null)
			{
				QuestStatus status = new RequirementQuestStatus(requirementQuest);
				status.SetParent(this);
				statuses[template.id] = status;
			}
		}
	}

	/// <summary>
	/// Nothing is written when the profile extra is null.
	/// </summary>
	public override void PopulateToTO(PlayerTO to)
	{
		if (to.profileExtra != null)
		{
			to.profileExtra.completedQuests = completed.ToArray();
		}
	}

	public bool IsQuestCompleted(string questId)
	{
		return completed.Exists(c => c.id == questId);
	}

	public bool IsQuestCompleted(QuestTemplate template)
	{
		return IsQuestCompleted(template.id);
	}

	public QuestStatus GetQuestStatus(string questId)
	{
		QuestStatus status;
		statuses.TryGetValue(questId, out status);
		return status;
	}

	public QuestStatus GetQuestStatus(QuestTemplate template)
	{
		return GetQuestStatus(template.id);
	}

	/// <summary>
	/// The quests to show the player: the ones not hidden and not yet completed, in config order.
	/// </summary>
	public List<QuestTemplate> GetSuggestedQuests()
	{
		List<QuestTemplate> suggested = new List<QuestTemplate>();
		foreach (QuestStatus status in statuses.Values)
		{
			if (!status.Template.hidden && !status.IsCompleted())
			{
				suggested.Add(status.Template);
			}
		}
		return suggested;
	}

	public int GetNumberOfClaimableQuests()
	{
		int count = 0;
		foreach (QuestStatus status in statuses.Values)
		{
			if (status.CanComplete())
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// A quest whose id is already recorded is not added again, but listeners are notified either
	/// way.
	/// </summary>
	public void AddCompletedQuest(CompletedQuestTO quest)
	{
		if (!IsQuestCompleted(quest.id))
		{
			completed.Add(quest);
		}
		RaiseChanged();
	}

	/// <summary>
	/// Called as the player's state is about to change; the quests are looked at again once the
	/// change is in (next frame).
	/// </summary>
	public void PreStateChange()
	{
		// Deferring by one frame lets the pending change land before OnChanged listeners look at
		// the quests; without a session nothing is raised.
		if (Session.Exists)
		{
			Session.Instance.StartCoroutine(RaiseChangedNextFrame());
		}
	}

	private IEnumerator RaiseChangedNextFrame()
	{
		yield return null;
		RaiseChanged();
	}

	private void RaiseChanged()
	{
		if (OnChanged != null)
		{
			OnChanged();
		}
	}
}
