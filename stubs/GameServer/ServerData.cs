// Stands in for the game's server: what it is set up with beside the starting player (ServerData.json).
using System.Collections.Generic;
using System.IO;
using com.torvinex.wolf.config;
using JsonFx.Json;

namespace gameserver
{
	/// <summary>
	/// The role ids the server gives an alliance's founder and the players who join it, the
	/// promo codes it takes (each once per player), what each chest holds, by chest id: resources
	/// and troops (by upgrade path id), and the event points a points-event battle is worth when won.
	/// </summary>
	public class ServerData
	{
		public string allianceCreatorRole = "";
		public string allianceDefaultRole = "";
		public string[] promoCodes = new string[0];
		public Dictionary<string, Resource[]> chestRewards = new Dictionary<string, Resource[]>();
		public Dictionary<string, string[]> chestTroops = new Dictionary<string, string[]>();
		public int eventPointsOnWin;

		public static ServerData Load(string file)
		{
			return File.Exists(file) ? JsonReader.Deserialize<ServerData>(File.ReadAllText(file)) : new ServerData();
		}
	}
}
