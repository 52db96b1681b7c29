using System.Collections.Generic;
using System.IO;
using System.Threading;
using Xunit;

public class SaveTests {
	static string Seeded(string file, string text) {
		string dir = HostRun.NewFolder();
		Directory.CreateDirectory(Path.Combine(dir, "Save"));
		File.WriteAllText(Path.Combine(dir, "Save", "GameOptions.sav"), "{\"language\":\"en\"}");
		File.WriteAllText(Path.Combine(dir, "Save", file), text);
		return dir;
	}

	[Fact]
	public void PermanentSaveFromBeforeTheAeropediaIsMigratedWithABackup() {
		string old = "{\"aeropedia\":[{\"name\":\"Fighter\",\"type\":0}],\"aeropediaEntries\":{\"Fighter\":{\"kills\":2}},\"tutorialComplete\":true,\"techNames\":[]}";
		string dir = Seeded("PlayerPermanentProgress.sav", old);
		string output = HostRun.Run(dir, "scene");
		Assert.Contains("Fixed 28->28.1 save data. Trying to reload.", output);
		Assert.Contains("scene 2 title", output);
		Assert.Equal(old, File.ReadAllText(Path.Combine(dir, "Save", "PlayerPermanentProgress.sav.backup")));
		Assert.Equal("{\"tutorialComplete\":true,\"techNames\":[]}", File.ReadAllText(Path.Combine(dir, "Save", "PlayerPermanentProgress.sav")).Trim());
		Assert.DoesNotContain("[Exception]", output);
		// The next start reads the migrated file as it is.
		Assert.DoesNotContain("Couldn't load permanent progress", HostRun.Run(dir, "scene"));
	}

	[Fact]
	public void GarbagePermanentSaveStopsTheStartAtTheFatalErrorScene() {
		string dir = Seeded("PlayerPermanentProgress.sav", "garbage text");
		string output = HostRun.Run(dir, "wait 1", "scene");
		Assert.Contains("Couldn't load permanent progress!", output);
		Assert.Contains("scene 99 fatalerror", output);
		Assert.False(File.Exists(Path.Combine(dir, "Save", "PlayerPermanentProgress.sav.backup")));
		Assert.DoesNotContain("[Exception]", output);
	}

	/// <summary>The file's text once no writer holds it open.</summary>
	static string ReadWhenClosed(string path) {
		for (int i = 0; ; i++) {
			try {
				using (StreamReader reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None))) return reader.ReadToEnd();
			} catch (IOException) when (i < 100) {
				Thread.Sleep(50);
			}
		}
	}

	[Fact]
	public void LazySaveGameWritesWhatSaveGameWritesWhole() {
		string dir = HostRun.NewFolder();
		string save = Path.Combine(dir, "Save");
		string[] files = { "PlayerProgress_1.sav", "PlayerPermanentProgress.sav" };
		Dictionary<string, string> saved = new Dictionary<string, string>();
		HostRun.Run(dir, game => {
			object settings = game.GetType("GameSettings").GetProperty("Instance").GetValue(null);
			settings.GetType().GetMethod("SaveGame").Invoke(settings, null);
			foreach (string file in files) {
				saved[file] = File.ReadAllText(Path.Combine(save, file));
				File.Delete(Path.Combine(save, file));
			}
			settings.GetType().GetMethod("LazySaveGame").Invoke(settings, null);
		}, "wait 1");
		foreach (string file in files) Assert.Equal(saved[file], ReadWhenClosed(Path.Combine(save, file)));
		Assert.Contains("\"islandNum\":1", saved["PlayerProgress_1.sav"]);
		// Only the first playerCount (1) players are written.
		Assert.False(File.Exists(Path.Combine(save, "PlayerProgress_2.sav")));
	}
}
