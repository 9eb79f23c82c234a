using com.torvinex.wolf.model;
using com.torvinex.wolf.config;
using UnityEngine;

public abstract class QuestStatus {
    public QuestTemplate Template { get; protected set; }
    protected UserQuests userQuests;
    public QuestStatus(QuestTemplate template) {
        Template = template;
    }

    public virtual void SetParent(UserQuests userQuests) {
        this.userQuests = userQuests;
    }

    public virtual bool IsCompleted() {
        return userQuests.IsQuestCompleted(Template);
    }

    public abstract bool CanComplete();

    public virtual void Complete() {
        if(!IsCompleted()) {
            comms.CompleteQuestCommand.CreateAndEnqueue(Template);            
        }
    }

    /// <summary>
    /// Goal of 0 divides by zero in float, giving infinity or NaN before rounding; progress above
    /// the goal gives more than 100.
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
    /// The goal is read once when the parent is set, so it is fixed for the quest's lifetime while
    /// current progress is read live.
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

    public override int GetCurrentProgress() {
        if(predicate != null) {
            return predicate.GetCurrentProgress(Session.Instance.RequirementContext);            
        }
        return 0;
    }

    /// <summary>
    /// Already completed quests can never be completed again, whatever their progress.
    /// </summary>
    public override bool CanComplete() {
        return !IsCompleted() && GetCurrentProgress() >= goalProgress;
    }
}
