using System;
using System.IO;
using Xunit;

public class ModTests {
	// A 4x4 red skin, its white decal and a one-second Ogg Vorbis header.
	const string RedPng = "iVBORw0KGgoAAAANSUhEUgAAAAQAAAAECAIAAAAmkwkpAAAAEElEQVR4nGP4z8AARwzEcQCukw/x0F8jngAAAABJRU5ErkJggg==";
	const string WhitePng = "iVBORw0KGgoAAAANSUhEUgAAAAQAAAAECAIAAAAmkwkpAAAAD0lEQVR4nGP4jwQYiOMAANuQL9FuRbCyAAAAAElFTkSuQmCC";
	const string HumOgg = "T2dnUwACAAAAAAAAAAABAAAAAAAAAAAAAAABHQF2b3JiaXMAAAAAASJWAAAAAAAAAAAAAAAAAAAAT2dnUwAEIlYAAAAAAAABAAAAAQAAAAAAAAAA";

	static void Write(string dir, string path, string text) {
		Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, path)));
		File.WriteAllText(Path.Combine(dir, path), text);
	}

	static void WriteBytes(string dir, string path, string base64) {
		Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, path)));
		File.WriteAllBytes(Path.Combine(dir, path), Convert.FromBase64String(base64));
	}

	static void SetMods(string dir, bool on) {
		string options = Path.Combine(dir, "Save", "GameOptions.sav");
		File.WriteAllText(options, File.ReadAllText(options).Replace("\"mods\":" + (on ? "false" : "true"), "\"mods\":" + (on ? "true" : "false")));
	}

	[Fact]
	public void ModPackSkinAircraftAndMissionReachTheGameUnlessModsAreOff() {
		string dir = HostRun.NewFolder();
		string pack = "Mod/Pack/";
		WriteBytes(dir, pack + "Skins/Red_Fox.png", RedPng);
		WriteBytes(dir, pack + "Skins/Red_Fox_DECAL.png", WhitePng);
		WriteBytes(dir, pack + "Audio/hum.ogg", HumOgg);
		Write(dir, pack + "Meshes/cube.obj", "v 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nv 0 0 1\nv 1 0 1\nv 1 1 1\nv 0 1 1\nf 1 2 3 4\nf 5 8 7 6\nf 1 5 6 2\nf 2 6 7 3\nf 3 7 8 4\nf 5 1 4 8\n");
		Write(dir, pack + "Aeros/Box.aero.json", "{\"shortName\":\"Box\",\"fullName\":\"Box Fighter\",\"skinName\":\"skin_Red Fox\",\"engineAudio\":\"hum.ogg\",\"transforms\":{"
			+ "\"0\":{\"name\":\"body\",\"id\":0,\"meshName\":\"cube\"},"
			+ "\"1\":{\"name\":\"primary\",\"id\":1,\"parentID\":0,\"position\":[0,0,1],\"rotation\":[0,0,0],\"scale\":[1,1,1]}}}");
		Write(dir, pack + "Missions/Strike.mission.json", "{\"name\":\"Strike\",\"site\":{\"worldName\":\"Rock\",\"environmentName\":\"Dusk\"}}");
		Write(dir, pack + "Environments/Dusk/environment.json", "{}");

		string on = HostRun.Run(dir, "click English", "wait 1", "key Space", "wait 1", "screen");
		Assert.Contains("Successfully loaded aero: body", on);
		Assert.Contains("Successfully loaded skin: skin_Red Fox", on);
		Assert.Contains("Loaded mission: " + dir + "/Data/../Mod/Pack/Missions/Strike.mission.json", on);
		Assert.Contains("title_custom_mission: Custom Mission\n", on.Replace("\r", ""));
		Assert.DoesNotContain("[Exception]", on);
		Assert.DoesNotContain("[Error] Couldn't load", on);

		SetMods(dir, false);
		string off = HostRun.Run(dir, "key Space", "wait 1", "screen");
		Assert.Contains("Mods disabled!", off);
		Assert.DoesNotContain("Successfully loaded", off);
		Assert.DoesNotContain("Loaded mission", off);
		Assert.Contains("title_custom_mission: Custom Mission (greyed out)", off);
	}

	[Fact]
	public void ModLanguageIsOfferedAndKeptWhileAWrongExtensionIsNot() {
		string dir = HostRun.NewFolder();
		Write(dir, "Mod/Pack/Localization/fr-CA.localization.json", "{\"language_name\":\"Français (Canada)\",\"title_custom_mission\":\"Mission personnalisée\"}");
		Write(dir, "Mod/Pack/Localization/de.localization.txt", "{\"language_name\":\"Deutsch\"}");

		string first = HostRun.Run(dir, "screen", "click Français (Canada)", "wait 1", "key Space", "wait 1", "screen");
		Assert.Contains("LanguageButton_4/Text: Français (Canada)", first);
		Assert.DoesNotContain("Deutsch", first);
		Assert.Contains("title_custom_mission: Mission personnalisée", first);
		// Keys the mod leaves out come from English.
		Assert.Contains("title_campaign: Campaign", first);

		// The saved mod language is known only once the mods load; the next start still shows it.
		string second = HostRun.Run(dir, "key Space", "wait 1", "screen");
		Assert.Contains("title_custom_mission: Mission personnalisée", second);
		Assert.DoesNotContain("[Exception]", second);
	}
}
