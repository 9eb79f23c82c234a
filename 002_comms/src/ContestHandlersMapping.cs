/*
 * Maps each contest type and stage type to the class that handles that stage, filled once by the
 * static constructor. Create picks the stage's own class, else the type's NONE class, else a
 * generic ContestStageNone. It then calls Prep on the handler before returning it, so callers
 * always get a prepared handler.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using com.torvinex.wolf.config;


public static class ContestHandlersMapping
{
	private static Dictionary<ContestType, Dictionary<ContestStageType, Type>> typeToStageToClass;
	
	
	static ContestHandlersMapping()
	{
		typeToStageToClass = new Dictionary<ContestType, Dictionary<ContestStageType, Type>>();

		Register<WarStageNone>(ContestType.WAR, ContestStageType.NONE);
		Register<WarStageWaiting>(ContestType.WAR, ContestStageType.WAITING);
		Register<WarStagePre>(ContestType.WAR, ContestStageType.PRE);
		Register<WarStageInProgress>(ContestType.WAR, ContestStageType.INPROGRESS);
		Register<WarStagePost>(ContestType.WAR, ContestStageType.POST);
		Register<WarStageFinished>(ContestType.WAR, ContestStageType.FINISHED);

		Register<PersonalTournamentNone>(ContestType.PERSTOUR, ContestStageType.NONE);
		Register<PersonalTournamentInProgress>(ContestType.PERSTOUR, ContestStageType.INPROGRESS);
		Register<PersonalTournamentPost>(ContestType.PERSTOUR, ContestStageType.POST);

		Register<KingdomLeagueNone>(ContestType.KDLEAGUE, ContestStageType.NONE);
		Register<KingdomLeagueWaiting>(ContestType.KDLEAGUE, ContestStageType.WAITING);
		Register<KingdomLeagueInProgress>(ContestType.KDLEAGUE, ContestStageType.INPROGRESS);
        Register<KingdomLeaguePost>(ContestType.KDLEAGUE, ContestStageType.POST);

		Register<EliteModeNone>(ContestType.ELITEMODE, ContestStageType.NONE);
		Register<EliteModeInProgress>(ContestType.ELITEMODE, ContestStageType.INPROGRESS);
        Register<EliteModePost>(ContestType.ELITEMODE, ContestStageType.POST);
    }


    private static void Register<T>(ContestType contestType, ContestStageType key) where T : ContestStageBase
	{
		// Ensure supplies the per-type map; registering the same pair twice keeps the later class.
		Dictionary<ContestStageType, Type> stageToClass = typeToStageToClass.Ensure(contestType);
		
		stageToClass[key] = typeof(T);
	}
	
	
	public static ContestStageBase Create(UserContests contests, ContestType type, ContestStage stage, ContestTemplate contest = null)
	{
		ContestStageBase handler = null;
		
		if (typeToStageToClass.ContainsKey(type))
		{
			Type inter;
			
			// When no class is registered for the stage, TryGetValue leaves inter null.
			typeToStageToClass[type].TryGetValue(stage.type, out inter);
			
			if (inter != null)
			{
				// Registered classes are built through their parameterless constructors.
				handler = (ContestStageBase)Activator.CreateInstance(inter);
			}
			else if (typeToStageToClass[type].TryGetValue(ContestStageType.NONE, out inter))
			{
				// Example: a PERSTOUR contest in the WAITING stage has no entry of its own, so
				// PersonalTournamentNone is used.
				handler = (ContestStageBase)Activator.CreateInstance(inter);
			}
			else
			{
				handler = null;
			}
		}
		
		if (handler == null)
		{
			// Reached only for an unregistered contest type, since every registered type has a
			// NONE class.
			handler = new ContestStageNone(type);
		}

        // Prep runs on every handler, the fallback included, and receives the contests, the
        // template and the stage.
        handler.Prep(contests, contest, stage);

		return handler;
	}
}
