// Stands in for the game's server: the alliances it keeps, with their members, requests and projects.
using System;
using System.Collections.Generic;
using com.torvinex.wolf.model;

namespace gameserver
{
	/// <summary>
	/// One alliance: what its members set (name, type, messages, flag), its members in joining
	/// order with the role each was given, the players waiting for an answer or approved and not
	/// yet in, and what was given to each project.
	/// </summary>
	public class Alliance
	{
		public AllianceTO Info;
		public readonly List<string> Members = new List<string>();
		public readonly Dictionary<string, string> Roles = new Dictionary<string, string>();
		public readonly Dictionary<string, AllianceMembershipRequestTO> Requests = new Dictionary<string, AllianceMembershipRequestTO>();
		public readonly HashSet<string> Approved = new HashSet<string>();
		public readonly Dictionary<string, AllianceProjectStatusTO> Projects = new Dictionary<string, AllianceProjectStatusTO>();
	}

	/// <summary>
	/// The alliances by id. Lock on the server's Players while reading or changing them.
	/// </summary>
	public class Alliances
	{
		private readonly Dictionary<string, Alliance> byId = new Dictionary<string, Alliance>();

		public Alliance Create(string name, string faction)
		{
			Alliance alliance = new Alliance();
			alliance.Info = new AllianceTO();
			alliance.Info.id = Players.NewId();
			alliance.Info.name = name;
			alliance.Info.faction = faction;
			alliance.Info.modifyTime = (ulong)Players.Now();
			byId[alliance.Info.id] = alliance;
			return alliance;
		}

		public Alliance Find(string id)
		{
			Alliance alliance;
			return !string.IsNullOrEmpty(id) && byId.TryGetValue(id, out alliance) ? alliance : null;
		}

		public List<Alliance> All()
		{
			return new List<Alliance>(byId.Values);
		}

		public void Remove(Alliance alliance)
		{
			byId.Remove(alliance.Info.id);
		}
	}
}
