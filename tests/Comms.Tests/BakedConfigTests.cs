/*
 * Checks that each baked config under Resources/configs matches the encoding of its JSON source,
 * and that the game config survives a round trip through that encoding. Bake encodes a source with
 * ToBytes, compares the result with the baked file and rewrites the file on any difference. The
 * first test joins Bake's results, so one run lists and rewrites every stale file.
 */
using System;
using System.IO;
using com.torvinex.wolf.config;
using com.torvinex.wolf.langconfig;
using com.torvinex.wolf.liveconfig;
using com.torvinex.wolf.newsconfig;
using JsonFx.Json;
using raksha;
using Xunit;

namespace Comms.Tests
{
	/// <summary>
	/// The baked configs in Resources/configs are their readable sources (Resources/configs/source,
	/// JSON) encoded with raksha. This is their generator: a baked file that differs from its source's
	/// encoding is written anew, and the test fails so that the new file gets committed.
	/// </summary>
	public class BakedConfigTests
	{
		[Fact]
		public void EachBakedConfigIsItsSourceEncoded()
		{
			string folder = Path.Combine(TestFolders.Root, "002_comms", "Resources", "configs");
			string stale = string.Empty;
			stale += Bake<GameConfig>(folder, "gameconfig", "gameconfig");
			stale += Bake<LangConfig>(folder, "langconfig", "langconfig");
			// The baked and source names differ only here: NewsConfig.bytes comes from
			// newsconfig.json.
			stale += Bake<NewsConfig>(folder, "NewsConfig", "newsconfig");
			stale += Bake<LiveConfig>(folder, "liveconfig", "liveconfig");
			Assert.True(stale.Length == 0, "Rewritten from their sources (commit them):" + stale);
		}

		[Fact]
		public void TheBakedGameConfigHasTwoOfEachKind()
		{
			GameConfig config = JsonReader.Deserialize<GameConfig>(File.ReadAllText(Path.Combine(TestFolders.Root, "002_comms", "Resources", "configs", "source", "gameconfig.json")));
			// Decoding the freshly encoded bytes, not the committed file, tests the encoding
			// itself even when the baked file is stale.
			GameConfig baked = ProtoInput.FromBytes<GameConfig>(config.ToBytes(), new RakshaRoot());
			Assert.True(baked.buildingUpgradePaths.Length >= 2);
			Assert.True(baked.buildings.Length >= 2);
			Assert.True(baked.troopUpgradePaths.Length >= 2);
			Assert.True(baked.troops.Length >= 2);
			Assert.True(baked.factionConfigs.Length >= 2);
			Assert.Equal("castle", baked.GetBuildingById("castle-2").buildingUpgradePath_id);
			Assert.Equal(10, baked.globals.networkBatchSize);
		}

		private static string Bake<T>(string folder, string bakedName, string sourceName) where T : ProtoItem
		{
			T config = JsonReader.Deserialize<T>(File.ReadAllText(Path.Combine(folder, "source", sourceName + ".json")));
			byte[] bytes = config.ToBytes();
			string baked = Path.Combine(folder, bakedName + ".bytes");
			// A missing baked file counts as stale and is written, like one whose bytes differ.
			if (File.Exists(baked) && ((ReadOnlySpan<byte>)File.ReadAllBytes(baked)).SequenceEqual(bytes))
			{
				return string.Empty;
			}
			File.WriteAllBytes(baked, bytes);
			// The leading space separates joined names; an empty result means up to date.
			return " " + bakedName + ".bytes";
		}
	}
}
