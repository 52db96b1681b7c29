/*
 * Tests the save files by seeding a fresh folder's Save directory with JSON texts, running the
 * game through HostRun and reading the log and the files afterwards. The cases are a restart that
 * keeps the island and the aircraft choice, an old permanent save migrated with a backup, corrupt
 * saves that lead to the fatal error scene or to fresh progress, and LazySaveGame writing the same
 * text as SaveGame. Seeded also writes GameOptions.sav with a language, so each run starts past
 * the language menu.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

public class SaveTests {
	/// <summary>A folder past the language menu holding the given saves (file name, text, ...).</summary>
	static string Seeded(params string[] files) {
		string dir = HostRun.NewFolder();
		Directory.CreateDirectory(Path.Combine(dir, "Save"));
		File.WriteAllText(Path.Combine(dir, "Save", "GameOptions.sav"), "{\"language\":\"en\"}");
		// Arguments come in name and text pairs, so i steps by two; Seeded("a.sav", "{}") writes
		// one file.
		for (int i = 0; i < files.Length; i += 2) File.WriteAllText(Path.Combine(dir, "Save", files[i]), files[i + 1]);
		return dir;
	}

	const string TutorialDone = "{\"tutorialComplete\":true}";
	/// <summary>
	/// Commands to go from the title into the campaign and open the hangar, with a screen dump on
	/// the way.
	/// </summary>
	static readonly string[] ToHangar = { "press UISubmit", "wait 1.5", "press UISubmit", "wait 2", "screen", "press UISubmit", "wait 0.5" };

	[Fact]
	public void IslandAndHangarChoiceAreFoundAgainAfterARestart() {
		string dir = Seeded("PlayerPermanentProgress.sav", TutorialDone, "PlayerProgress_1.sav", "{\"islandNum\":2,\"currentGameMode\":0}");
		// One step right in the hangar, then submit; the check below shows Hawk saved as player
		// 1's loadout.
		string first = HostRun.Run(dir, ToHangar.Concat(new[] { "axis UIHorizontal 1", "wait 0.1", "axis UIHorizontal 0", "wait 0.1", "press UISubmit", "wait 1" }).ToArray());
		string island = Regex.Match(first, "CampaignMenu/Main/Mission/island: (.*)").Groups[1].Value;
		// The matched seed is compared below with a trailing comma, so "seed 42" cannot also match
		// "seed 420".
		string seed = Regex.Match(first, "Continent generated: seed \\d+").Value;
		Assert.NotEmpty(island);
		Assert.Contains("\"currentLoadoutName\":\"Hawk\"", File.ReadAllText(Path.Combine(dir, "Save", "PlayerOptions_1.sav")));

		// The hangar opens on the saved aircraft; the island, its mission and its number carry on.
		string second = HostRun.Run(dir, ToHangar.Concat(new[] { "screen", "press UISubmit", "wait 1", "screen" }).ToArray());
		Assert.Contains("CampaignMenu/Loadout/FighterChooser/Name: A-2 Hawk", second);
		Assert.Contains("CampaignMenu/Main/Mission/island: " + island, second);
		Assert.Contains(seed + ",", second);
		// No mission is generated on the second run, so the saved mission is reused.
		Assert.DoesNotContain("Generating mission", second);
		Assert.Contains("Director/TweenText/Text: -= " + island + " =- | Mission 2", second);
		// Only player 1's options file may exist.
		Assert.Equal(new[] { "PlayerOptions_1.sav" }, Directory.GetFiles(Path.Combine(dir, "Save"), "PlayerOptions_*").Select(Path.GetFileName));
	}

	[Fact]
	public void PermanentSaveFromBeforeTheAeropediaIsMigratedWithABackup() {
		string old = "{\"aeropedia\":[{\"name\":\"Fighter\",\"type\":0}],\"aeropediaEntries\":{\"Fighter\":{\"kills\":2}},\"tutorialComplete\":true,\"techNames\":[]}";
		string dir = Seeded("PlayerPermanentProgress.sav", old);
		string output = HostRun.Run(dir, "scene");
		Assert.Contains("Fixed 28->28.1 save data. Trying to reload.", output);
		Assert.Contains("scene 2 title", output);
		Assert.Equal(old, File.ReadAllText(Path.Combine(dir, "Save", "PlayerPermanentProgress.sav.backup")));
		// The migration drops aeropedia and aeropediaEntries and keeps the other fields in their
		// order.
		Assert.Equal("{\"tutorialComplete\":true,\"techNames\":[]}", File.ReadAllText(Path.Combine(dir, "Save", "PlayerPermanentProgress.sav")).Trim());
		Assert.DoesNotContain("[Exception]", output);
		// The next start reads the migrated file as it is.
		Assert.DoesNotContain("Couldn't load permanent progress", HostRun.Run(dir, "scene"));

		// An aeropedia the migration cannot strip is migrated once, then goes to the fatal error.
		dir = Seeded("PlayerPermanentProgress.sav", "{\"aeropedia\":[\"Fighter\"]}");
		output = HostRun.Run(dir, "scene");
		// Single proves the migration ran once and did not loop before falling to the fatal error.
		Assert.Single(Regex.Matches(output, "Fixed 28->28.1"));
		Assert.Contains("scene 99 fatalerror", output);
	}

	[Fact]
	public void CorruptSavesStopAtFatalErrorOrStartThePlayerAfresh() {
		string dir = Seeded("PlayerPermanentProgress.sav", "garbage text");
		string output = HostRun.Run(dir, "wait 1", "scene");
		Assert.Contains("Couldn't load permanent progress!", output);
		Assert.Contains("scene 99 fatalerror", output);
		// Unparseable text is not migrated, so no backup is written.
		Assert.False(File.Exists(Path.Combine(dir, "Save", "PlayerPermanentProgress.sav.backup")));
		Assert.DoesNotContain("[Exception]", output);

		// A corrupt PlayerProgress_1 gives player 1 fresh progress, and the campaign starts at island 1.
		dir = Seeded("PlayerPermanentProgress.sav", TutorialDone, "PlayerProgress_1.sav", "{\"islandNum\":4,");
		output = HostRun.Run(dir, "press UISubmit", "wait 1.5", "press UISubmit", "wait 2", "scene");
		Assert.Contains("Couldn't load progress for player, possible corrupted save: 1", output);
		Assert.Contains("scene 3 campaign", output);
		// The fresh progress is written back over the corrupt file, starting at island 1.
		Assert.Contains("\"islandNum\":1}", File.ReadAllText(Path.Combine(dir, "Save", "PlayerProgress_1.sav")));
	}

	/// <summary>The file's text once no writer holds it open.</summary>
	static string ReadWhenClosed(string path) {
		// FileShare.None makes the open fail with IOException while any other handle is open.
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
		// The callback gets the game's assembly and reaches GameSettings by reflection.
		HostRun.Run(dir, game => {
			object settings = game.GetType("GameSettings").GetProperty("Instance").GetValue(null);
			settings.GetType().GetMethod("SaveGame").Invoke(settings, null);
			foreach (string file in files) {
				saved[file] = File.ReadAllText(Path.Combine(save, file));
				// Deleting both files means any file found afterwards was written by LazySaveGame
				// alone.
				File.Delete(Path.Combine(save, file));
			}
			settings.GetType().GetMethod("LazySaveGame").Invoke(settings, null);
		}, "wait 1");
		// Reading waits for the lazy writer to close each file, so a half-written text is never
		// compared.
		foreach (string file in files) Assert.Equal(saved[file], ReadWhenClosed(Path.Combine(save, file)));
		Assert.Contains("\"islandNum\":1", saved["PlayerProgress_1.sav"]);
		// Only the first playerCount (1) players are written.
		Assert.False(File.Exists(Path.Combine(save, "PlayerProgress_2.sav")));
	}
}
