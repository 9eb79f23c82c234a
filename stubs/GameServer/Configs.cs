// Stands in for the game's server: the current configs, handed to clients that hold another version.
using System;
using System.IO;
using com.torvinex.wolf.config;
using com.torvinex.wolf.langconfig;
using com.torvinex.wolf.liveconfig;
using com.torvinex.wolf.newsconfig;
using raksha;

namespace gameserver
{
	internal class Configs
	{
		public readonly GameConfig Game;
		public readonly LangConfig Lang;
		public readonly NewsConfig News;
		public readonly LiveConfig Live;

		/// <summary>
		/// folder holds the configs as raksha files named after their type (GameConfig.bytes, any
		/// case); without a folder the server has none and never sends one.
		/// </summary>
		public Configs(string folder)
		{
			if (folder == null)
			{
				return;
			}
			Game = Load<GameConfig>(folder);
			Lang = Load<LangConfig>(folder);
			News = Load<NewsConfig>(folder);
			Live = Load<LiveConfig>(folder);
		}

		/// <summary>
		/// The server's config when the client's version is another; null when the client's is
		/// current or the server has none.
		/// </summary>
		public static T IfNewer<T>(T config, string clientVersion) where T : RakshaDatabase
		{
			return config != null && config.GetVersion() != clientVersion ? config : null;
		}

		private static T Load<T>(string folder) where T : RakshaDatabase
		{
			foreach (string file in Directory.GetFiles(folder, "*.bytes"))
			{
				if (string.Equals(Path.GetFileNameWithoutExtension(file), typeof(T).Name, StringComparison.OrdinalIgnoreCase))
				{
					return ProtoItem.FromBytes<T>(File.ReadAllBytes(file), new RakshaRoot());
				}
			}
			return null;
		}
	}
}
