/*
 * Hosts several leaderboard loaders and shows one at a time, chosen by LeaderboardType through
 * Setup or by tab buttons. SetLeaderboard activates only the matching loader's GameObject, resets
 * it when its type changes, and toggles the search button. Loader Loaded and Failed events drive
 * the shared status message.
 */
using System;
using System.Linq;
using com.torvinex.wolf.config;
using UnityEngine;

public class SingleLeaderboardDialog : BaseDialog
{
    protected const int RequestCount = 30;
    /// <summary>
    /// 30 / 6 gives 5.
    /// </summary>
    protected const int NextRequestOffset = RequestCount / 6;

    public UILabel screenMessage;

    [SerializeField] private ButtonSymbol searchButton;
    [SerializeField] private ButtonSymbol playerButton;
    [SerializeField] private ButtonSymbol alliancesButton;
    [SerializeField] private ButtonSymbol warsButton;

    private BaseLeaderboardLoader loader;
    public BaseLeaderboardLoader[] Leaderboards;
    private LeaderboardType currentLeaderboardType;

    public static SingleLeaderboardDialog Show()
    {
        return RootUI.AddDialogPrefab(ResourceLoader.Instance.Load(Config.Shared.uiConfig.singleLeaderboardDialog)).GetComponent<SingleLeaderboardDialog>();
    }

    private void Awake()
    {
        if (Leaderboards == null || Leaderboards.Length == 0)
        {
            // Used when no loaders were assigned. GetComponentsInChildren without arguments only
            // returns components on active objects.
            Leaderboards = GetComponentsInChildren<BaseLeaderboardLoader>().ToArray();    
        }
        
        foreach (BaseLeaderboardLoader bll in Leaderboards)
        {
            // Every loader reports back to this dialog, so its loaded and failed events clear or
            // replace the status message.
            bll.Dialog = this;
            bll.Failed += OnFailed;
            bll.Loaded += OnLoaded;
        }

        if (playerButton != null)
        {
            playerButton.ResetOnClick(res => Setup(LeaderboardType.Players));
        }

        if (alliancesButton != null)
        {
            alliancesButton.ResetOnClick(res => Setup(LeaderboardType.Alliances));
        }

        if (warsButton != null)
        {
            warsButton.ResetOnClick(res => Setup(LeaderboardType.AllianceWarsGlobal));
        }
    }

    public BaseLeaderboardLoader Setup(LeaderboardDashboardConfig config)
    {
        return Setup(config.type);
    }

    public BaseLeaderboardLoader Setup(LeaderboardType config)
    {
        // The title comes from the first configured leaderboard of the same type. If none matches,
        // the title is left unchanged.
        foreach (LeaderboardDashboardConfig boardConfig in Config.Shared.leaderboardConfig.leaderboards)
        {
            if (boardConfig.type == config)
            {
                Dialog.Title = Lang.Tran(boardConfig.title);
                break;
            }
        }

        // Types not listed here leave loader as it was before, but the current type and tabs are
        // still updated.
        switch (config)
        {
            case LeaderboardType.AllianceWarsGlobal:
                loader = SetLeaderboard<AllianceLeaderboardLoader>(config);
                break;
            case LeaderboardType.Alliances:
            case LeaderboardType.MyAlliances:
            {
                loader = SetLeaderboard<AllianceLeaderboardLoader>(config);
                break;
            }
            case LeaderboardType.DailyDribblesThisDay:
            {
                loader = SetLeaderboard<DailyLeaderboardLoader>(config, dll => dll.DaysAgo == 0);
                break;
            }
            case LeaderboardType.DailyDribblesYesterday:
            {
                loader = SetLeaderboard<DailyLeaderboardLoader>(config, dll => dll.DaysAgo == 1);
                break;
            }
            case LeaderboardType.Players:
            case LeaderboardType.MyAllianceMembers:
            {
                loader = SetLeaderboard<PlayerLeaderboardLoader>(config);
                break;
            }
        }

        currentLeaderboardType = config;
        UpdateTabs();
        return loader;
    }

    private void UpdateTabs()
    {
        if (playerButton != null)
        {
            // Only these three types have tabs. Any other type leaves all three in the Normal
            // state.
            bool playersLeaderboard = currentLeaderboardType == LeaderboardType.Players;
            playerButton.SetState(playersLeaderboard ? ButtonSymbol.ButtonState.Down : ButtonSymbol.ButtonState.Normal);
        }

        if (alliancesButton != null)
        {
            bool alliancesLeaderboard = currentLeaderboardType == LeaderboardType.Alliances;
            alliancesButton.SetState(alliancesLeaderboard ? ButtonSymbol.ButtonState.Down : ButtonSymbol.ButtonState.Normal);
        }

        if (warsButton != null)
        {
            bool warsLeaderboard = currentLeaderboardType == LeaderboardType.AllianceWarsGlobal;
            warsButton.SetState(warsLeaderboard ? ButtonSymbol.ButtonState.Down : ButtonSymbol.ButtonState.Normal);
        }
    }

    public T SetLeaderboard<T>(LeaderboardType type, Func<T, bool> predicate = null) where T :  BaseLeaderboardLoader
    {
        // The loading message is shown first and stays until OnLoaded or OnFailed replaces it.
        OnLoading();
        // An exact type match is preferred. A subclass of T is accepted only when no exact match
        // passes the predicate.
        loader = Array.Find(Leaderboards, bll => bll.GetType() == typeof (T) && ( predicate == null || predicate((T)bll) ) );
        if (loader == null)
        {
            loader = Array.Find(Leaderboards, bll => bll is T && (predicate == null || predicate((T)bll)));
        }

        foreach (BaseLeaderboardLoader bl in Leaderboards)
        {
            // Every other loader is deactivated. If none was found, all of them end up inactive.
            bl.gameObject.SetActive(bl == loader);
        }

        //Clear loader here
        if (loader != null)
        {
            if (loader.Type == type)
            {
                // If the same type is already loaded, no new Loaded event may follow, so the
                // message is cleared here.
                if (loader.HasLoaded())
                {
                    OnLoaded();
                }
            }
            else if (loader.Type != LeaderboardType.Unknown)
            {
                loader.Type = type;
                // A switch between two real types discards the rows of the old type.
                loader.Clear();
            }
            else
            {
                // Unknown marks a loader that has not been used yet, so it has nothing to clear.
                loader.Type = type;
            }
            searchButton.SetActiveIfExists(loader.HasSearchFeature());
        }

        return (T)loader;
    }

    public T FindLeaderboard<T>(Func<T, bool> predicate = null) where T : BaseLeaderboardLoader
    {
        // Unlike SetLeaderboard, only an exact type match is returned.
        return (T)Array.Find(Leaderboards, bll => bll.GetType() == typeof(T) && (predicate == null || predicate((T)bll)));
    }

    public void SetMembersLeaderboard(System.Collections.Generic.List<AllianceMember> members = null, System.Action<LeaderboardItem> itemCallback = null, LeaderboardType leaderboardType = LeaderboardType.Unknown)
    {
        var memberLoader = FindLeaderboard<MemberLeaderboardLoader>();
        // Members and the click callback are set before the switch, so the loader has them when it
        // becomes active.
        memberLoader.Members = members;
        memberLoader.OnItemClicked = itemCallback;
        SetLeaderboard<MemberLeaderboardLoader>(leaderboardType);
    }

    public void OnSearchClicked()
    {
        if (loader != null)
        {
            loader.OnSearchClicked();
        }
    }

    private void OnLoading()
    {
        PopulateUtil.Activate(screenMessage, Lang.Tran("loading"));
    }

    private void OnLoaded()
    {
        PopulateUtil.Activate(screenMessage, string.Empty);
    }

    private void OnFailed()
    {
        PopulateUtil.Activate(screenMessage, Lang.Tran("offline"));
    }
}
