using System;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace comms
{
	/// <summary>
	/// Searches alliances by name (within a faction) and hands the reply to the caller.
	/// </summary>
	public class SearchAllianceCommand : WolfServiceCommand
	{
		private string text;
		private FactionConfig faction;

		internal override bool isRPC
		{
			get { return true; }
		}

		public static void Request(string text, Action<WolfServiceResp> onLoaded, Action onOffline, FactionConfig faction)
		{
			SearchAllianceCommand command = new SearchAllianceCommand();
			command.text = text;
			command.faction = faction;
			command.Execute(onLoaded, onOffline);
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.findAlliance = new ReqFindAlliance
			{
				name = text,
				faction = faction == null ? string.Empty : faction.id
			};
		}

		/// <summary>
		/// The mock finds five alliances whose names start with the searched text.
		/// </summary>
		internal override void HandleMocked()
		{
			WolfServiceResp resp = new WolfServiceResp();
			resp.findAlliance = new RespFindAlliance();
			for (int i = 0; i < 5; i++)
			{
				ArrayUtils.AddToArray(ref resp.findAlliance.allianceSearch, new AllianceSearchTO
				{
					alliance = new AllianceTO
					{
						id = "mock-" + text + "-" + i,
						name = text + " " + NameGen.MakeName(false),
						faction = faction == null ? string.Empty : faction.id,
						honor = (5 - i) * 100,
						memberCount = 10 + i
					}
				});
			}
			HandleResponse(resp);
		}
	}
}
