using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// The stage a contest of one type is at for the player: the contest and stage templates, the
/// latest state from the server, and what the stage shows. Each contest type and stage has its
/// subclass (ContestHandlersMapping).
/// </summary>
public abstract class ContestStageBase
{
	public UserContests Contests { get; private set; }
	public ContestTemplate ContestTemplate { get; private set; }
	public ContestStage StageTemplate { get; private set; }
	public ContestTO Data { get; private set; }

	public string Id
	{
		get { return ContestTemplate == null ? null : ContestTemplate.id; }
	}

	public void Prep(UserContests contests, ContestTemplate contest, ContestStage stage)
	{
		Contests = contests;
		ContestTemplate = contest;
		StageTemplate = stage;
	}

	public virtual void Update(ContestTO data)
	{
		Data = data;
	}

	/// <summary>
	/// The stage counts as on while it waits, prepares, runs or has just ended.
	/// </summary>
	public bool IsWaitingActiveOrPost()
	{
		if (StageTemplate == null)
		{
			return false;
		}
		switch (StageTemplate.type)
		{
		case ContestStageType.WAITING:
		case ContestStageType.PRE:
		case ContestStageType.INPROGRESS:
		case ContestStageType.POST:
			return true;
		default:
			return false;
		}
	}

	public TimeSpan GetTimeToExpire()
	{
		if (Data == null || Data.stageEndTime <= 0)
		{
			return TimeSpan.Zero;
		}
		TimeSpan left = DateUtils.UnixTimeStampToDateTime(Data.stageEndTime) - ServerTime.Instance.GetCurrentTime();
		return left > TimeSpan.Zero ? left : TimeSpan.Zero;
	}

	/// <summary>
	/// The contest's screen: how the stage stands and the time it has left.
	/// </summary>
	public virtual BaseDialog ShowMainDialog()
	{
		string contestKey = "contest-" + (ContestTemplate == null ? "none" : ContestTemplate.type.ToString().ToLower());
		return BasicDialog.Show(new BasicDialog.DialogData("title-headline-1")
		{
			Title = Lang.Tran(contestKey, contestKey),
			Body = GetStatusText()
		});
	}

	/// <summary>
	/// How the stage stands, with the time it has left.
	/// </summary>
	public string GetStatusText()
	{
		string contestKey = "contest-" + (ContestTemplate == null ? "none" : ContestTemplate.type.ToString().ToLower());
		string stageKey = contestKey + "-" + (StageTemplate == null ? "none" : StageTemplate.type.ToString().ToLower());
		TimeSpan left = GetTimeToExpire();
		string body = Lang.Tran(stageKey, "There is no contest running right now.");
		if (left > TimeSpan.Zero)
		{
			body += "\n" + Lang.Tran("contest-time-left", "time", DateUtils.CreateFriendlyTimeSpanString(left, string.Empty, false), "Ends in [time]");
		}
		return body;
	}

	public virtual void OnPrePollNotification()
	{
	}
}
