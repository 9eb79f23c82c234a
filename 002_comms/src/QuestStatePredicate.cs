/*
 * Passes when a quest's derived state equals the required one. It hooks the session's quest change
 * event so callers can re-evaluate when quests change.
 */
using System;
using com.torvinex.wolf.config;
using UnityEngine;

using JsonFx.Json;

public class QuestStatePredicate : Predicate<QuestStateRequirement>
{

    public QuestStatePredicate(QuestStateRequirement requirement) : base(requirement) { }

    public override bool Evaluate(RequirementContext context)
    {
        QuestStateRequirement requirement = template;
        QuestStates state = GetQuestState(requirement.quest_id);
        return state == requirement.state;
    }

    public override void AttachUserRecheck(Action recheck)
    {
        Session.Instance.Quests.OnChanged += recheck;
    }

    public override void DetachUserRecheck(Action recheck)
    {
        // Removal only works with the same delegate instance that was attached.
        Session.Instance.Quests.OnChanged -= recheck;
    }

    /// <summary>
    /// States are checked in priority order: a completed quest counts as GRANTED, one that can be
    /// completed as COMPLETED, a visible suggested quest as ACTIVE, and anything else as LOCKED.
    /// </summary>
    private QuestStates GetQuestState(string questId)
    {
        UserQuests quests = Session.Instance.Quests;

        if (quests.IsQuestCompleted(questId))
        {
            return QuestStates.GRANTED;
        }

        QuestStatus status = quests.GetQuestStatus(questId);
        if (status.CanComplete())
        {
            return QuestStates.COMPLETED;
        }

        if (!status.Template.hidden && quests.GetSuggestedQuests().Contains(status.Template))
        {
            return QuestStates.ACTIVE;
        }

        return QuestStates.LOCKED;
    }
}
