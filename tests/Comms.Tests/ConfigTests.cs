/*
 * Checks three config paths: a language config handle that starts from its baked copy and, once
 * SetAndSave writes a newer config, is replaced by that saved copy when a fresh handle is built;
 * player text looked up through Lang, with fallbacks and placeholder substitution; and a profile
 * record written to a file, read back and then deleted.
 */
using com.torvinex.wolf.langconfig;
using com.torvinex.wolf.model;
using raksha;
using Xunit;

namespace Comms.Tests
{
	/// <summary>
	/// Config handles: the baked copy, the cache that SetAndSave writes, and player text over them;
	/// records saved to a file and read back.
	/// </summary>
	[Collection("game")]
	public class ConfigTests : GameTest
	{
		[Fact]
		public void AHandleStartsFromTheBakedCopyAndASavedConfigLoadsBackInItsPlace()
		{
			LangConfigHandle baked = new LangConfigHandle(new RakshaRoot());
			Assert.Equal("baked-1", baked.VersionForServer);

			LangConfig newer = new LangConfig { version = "server-2" };
			newer.translations = new[] { new Translation { id = "loading-sync", values = new[] { new StringKeyStringValuePair { key = "en", value = "Syncing now" } } } };
			// SetAndSave keeps the newer config, so the next handle built from a new RakshaRoot
			// reads "server-2" and its translation instead of the baked version.
			baked.SetAndSave(newer);

			LangConfigHandle reloaded = new LangConfigHandle(new RakshaRoot());
			Assert.Equal("server-2", reloaded.VersionForServer);
			Assert.Equal("Syncing now", reloaded.Data.GetTranslationById("loading-sync").values[0].value);
		}

		[Fact]
		public void PlayerTextComesFromTheLangConfigElseTheFallbackGiven()
		{
			// Lang reads its text through Config.LangHandle, so a fresh handle over Config.Root is
			// installed before any lookup.
			Config.LangHandle = new LangConfigHandle(Config.Root);
			Assert.Equal("Connecting...", Lang.Tran("loading-connect", "fallback"));
			Assert.Equal("Not there [n]", Lang.Tran("no-such-key", "Not there [n]"));
			// For a missing key, the four-argument form replaces the placeholder "[n]" in the
			// fallback with "3", while the two-argument form above returns the fallback unchanged.
			Assert.Equal("Not there 3", Lang.Tran("no-such-key", "n", "3", "Not there [n]"));
			Assert.True(Lang.HasTran("loading-auth"));
		}

		[Fact]
		public void ARecordSavedToAFileLoadsBack()
		{
			PlayerTO player = new PlayerTO { profile = new ProfileTO { name = "Keeper", level = 3, resources = new[] { ConfigUtils.CreateResource(com.torvinex.wolf.config.ResourceType.GOLD, 250) } } };
			ProtobufPersistence.Save(player, "Saved.bytes");

			Assert.True(ProtobufPersistence.HasFile("Saved.bytes"));
			PlayerTO loaded = ProtobufPersistence.Load<PlayerTO>("Saved.bytes", Config.Root);
			Assert.Equal("Keeper", loaded.profile.name);
			Assert.Equal(3, loaded.profile.level);
			Assert.Equal(250, loaded.profile.resources[0].amount);

			// Deleting the file leaves no saved record behind for the other tests in the shared
			// "game" collection.
			ProtobufPersistence.Delete("Saved.bytes");
			Assert.False(ProtobufPersistence.HasFile("Saved.bytes"));
		}
	}
}
