using System;
using System.IO;
using System.Linq;
using Xunit;

public class ModTests {
	// A 4x4 red skin, its white decal and a one-second Ogg Vorbis header.
	const string RedPng = "iVBORw0KGgoAAAANSUhEUgAAAAQAAAAECAIAAAAmkwkpAAAAEElEQVR4nGP4z8AARwzEcQCukw/x0F8jngAAAABJRU5ErkJggg==";
	const string WhitePng = "iVBORw0KGgoAAAANSUhEUgAAAAQAAAAECAIAAAAmkwkpAAAAD0lEQVR4nGP4jwQYiOMAANuQL9FuRbCyAAAAAElFTkSuQmCC";
	const string HumOgg = "T2dnUwACAAAAAAAAAAABAAAAAAAAAAAAAAABHQF2b3JiaXMAAAAAASJWAAAAAAAAAAAAAAAAAAAAT2dnUwAEIlYAAAAAAAABAAAAAQAAAAAAAAAA";

	internal static void Write(string dir, string path, string text) {
		Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, path)));
		File.WriteAllText(Path.Combine(dir, path), text);
	}

	static void WriteBytes(string dir, string path, string base64) {
		Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, path)));
		File.WriteAllBytes(Path.Combine(dir, path), Convert.FromBase64String(base64));
	}

	/// <summary>A pack's aircraft as the mod tool exports it: the root, its graphics (the pack's cube)
	/// and a hardpoint, with its engine sound and the pack's skin; the stats come from the template.</summary>
	internal static void WriteAircraft(string dir, string pack, string shortName, string fullName) {
		WriteBytes(dir, pack + "Audio/hum.ogg", HumOgg);
		Write(dir, pack + "Meshes/cube.obj", "v 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nv 0 0 1\nv 1 0 1\nv 1 1 1\nv 0 1 1\nf 1 2 3 4\nf 5 8 7 6\nf 1 5 6 2\nf 2 6 7 3\nf 3 7 8 4\nf 5 1 4 8\n");
		string node = ",\"position\":[0,0,0],\"rotation\":[0,0,0],\"scale\":[1,1,1]}";
		Write(dir, pack + "Aeros/" + fullName + ".aero.json", "{\"shortName\":\"" + shortName + "\",\"fullName\":\"" + fullName + "\",\"templateName\":\"Hawk\",\"skinName\":\"skin_Red Fox\",\"engineAudio\":\"hum.ogg\",\"transforms\":{"
			+ "\"0\":{\"name\":\"" + fullName + "\",\"id\":0},"
			+ "\"1\":{\"name\":\"graphics\",\"id\":1,\"parentID\":0,\"meshName\":\"cube\"" + node + ","
			+ "\"2\":{\"name\":\"primary\",\"id\":2,\"parentID\":0" + node + "}}");
	}

	internal static string[] Right(int times) {
		string[] move = new string[times * 4];
		for (int i = 0; i < move.Length; i += 4) {
			move[i] = "axis UIHorizontal 1";
			move[i + 1] = move[i + 3] = "wait 0.1";
			move[i + 2] = "axis UIHorizontal 0";
		}
		return move;
	}

	/// <summary>Title, main menu, campaign, then the hangar's aircraft list moved twice to the right.</summary>
	static string[] ToHangar(params string[] then) {
		string[] start = { "press UISubmit", "wait 1.5", "screen", "press UISubmit", "wait 2", "press UISubmit", "wait 0.5" };
		return start.Concat(Right(2)).Concat(then).ToArray();
	}

	[Fact]
	public void ModPackSkinAircraftAndMissionReachTheGameUnlessModsAreOff() {
		string dir = HostRun.NewFolder();
		string pack = "Mod/Pack/";
		WriteBytes(dir, pack + "Skins/Red_Fox.png", RedPng);
		WriteBytes(dir, pack + "Skins/Red_Fox_DECAL.png", WhitePng);
		WriteAircraft(dir, pack, "BX", "Box");
		Write(dir, pack + "Missions/Strike.mission.json", "{\"name\":\"Strike\",\"site\":{\"worldName\":\"Rock\",\"environmentName\":\"Dusk\"}}");
		Write(dir, pack + "Environments/Dusk/environment.json", "{}");

		Write(dir, "Save/GameOptions.sav", "{\"language\":\"en\"}");
		Write(dir, "Save/PlayerPermanentProgress.sav", "{\"tutorialComplete\":true}");

		// The skin slot's list: Empty, the two built-in skins, then the pack's; submit equips it.
		string[] skinList = new[] { "screen", "click CampaignMenu/Loadout/Slots/controls/slot_6/graphics/shortName", "wait 0.5" }.Concat(Right(3)).Concat(new[] { "screen", "press UISubmit", "wait 0.5" }).ToArray();
		string on = HostRun.Run(dir, ToHangar(skinList));
		Assert.Contains("Successfully loaded aero: Box", on);
		Assert.Contains("Successfully loaded skin: skin_Red Fox", on);
		Assert.Contains("Loaded mission: " + dir + "/Data/../Mod/Pack/Missions/Strike.mission.json", on);
		Assert.Contains("title_custom_mission: Custom Mission\n", on.Replace("\r", ""));
		Assert.DoesNotContain("[Error] Couldn't load", on);
		// The aircraft has its template's stats and starts with the pack's skin; the skin is in the
		// skin list, and equipping it saves it in the aircraft's loadout.
		Assert.Contains("FighterChooser/Name: BX Box", on);
		Assert.Contains("FighterChooser/Stats: 160 | 4500 | 20 | 0.2", on);
		Assert.Contains("Slots/controls/slot_6/graphics/shortName: Red Fox", on);
		Assert.Contains("Slots/ItemChooser/Name: Red Fox", on);
		Assert.Contains("skin_Red Fox", File.ReadAllText(Path.Combine(dir, "Save", "PlayerOptions_1.sav")));
		Assert.DoesNotMatch(@"\[Exception\](?!.*NotImplemented)", on);

		Write(dir, "Save/GameOptions.sav", "{\"language\":\"en\",\"mods\":false}");
		string off = HostRun.Run(dir, ToHangar("screen"));
		Assert.Contains("Mods disabled!", off);
		Assert.DoesNotContain("Successfully loaded", off);
		Assert.DoesNotContain("Loaded mission", off);
		Assert.Contains("title_custom_mission: Custom Mission (greyed out)", off);
		Assert.Contains("FighterChooser/Name: ", off);
		Assert.DoesNotContain("BX Box", off);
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

		// With mods off the saved mod language is not there: English shows.
		string options = Path.Combine(dir, "Save", "GameOptions.sav");
		File.WriteAllText(options, File.ReadAllText(options).Replace("\"mods\":true", "\"mods\":false"));
		string off = HostRun.Run(dir, "key Space", "wait 1", "screen");
		Assert.Contains("title_custom_mission: Custom Mission", off);
		Assert.Contains("title_campaign: Campaign", off);
		Assert.DoesNotContain("[Exception]", off);

		// A mod language file that does not parse is listed by its code, and choosing it shows English.
		string broken = HostRun.NewFolder();
		Write(broken, "Mod/Pack/Localization/pt.localization.json", "{ not json");
		string menu = HostRun.Run(broken, "screen", "click pt", "wait 1", "key Space", "wait 1", "screen");
		Assert.Contains("LanguageButton_0/Text: English", menu);
		Assert.Contains("LanguageButton_4/Text: pt", menu);
		Assert.Contains("title_campaign: Campaign", menu);
		Assert.DoesNotContain("[Exception]", menu);
	}
}
