/*
 * Builds a mod folder from small embedded PNGs and JSON files, then drives the host through the
 * title's custom mission list and the options' environment list. The first test launches one of
 * two missions and checks its spawns, its loaded world and the Dusk environment, then the return
 * to the title with campaign progress untouched. The second test picks Dusk as the environment and
 * checks that the campaign island applies it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class CustomMissionTests {
	// A 4x4 grey map (rows from the top: 0 0 0 0 / 0 .6 .8 0 / 0 1 .4 0 / 0 0 0 0), a 1x4 palette
	// (from the bottom: sunlight, ambient, fog, cloud) and a grey pixel.
	const string GreyMap = "iVBORw0KGgoAAAANSUhEUgAAAAQAAAAECAAAAACMmsGiAAAAE0lEQVR42mNgAIOZZ4DE/zQIBwAcKwLLitZy3AAAAABJRU5ErkJggg==";
	const string Palette = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAAECAIAAADAusJtAAAAGElEQVR42mP4f+Y/Q5rxTAZj4zSG/2kMADs7Bi61NFcbAAAAAElFTkSuQmCC";
	const string Pixel = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR42mNoaGgAAAMEAYF1LgG8AAAAAElFTkSuQmCC";
	/// <summary>
	/// The exact log line expected when Dusk is applied; both tests compare against it.
	/// </summary>
	const string DuskApplied = "Environment Dusk: sunlight RGBA(1.000, 0.400, 0.000, 1.000), ambient RGBA(0.200, 0.200, 0.400, 1.000), fog RGBA(0.400, 0.200, 0.600, 1.000), clouds RGBA(1.000, 0.800, 1.000, 1.000), ground ground";
	/// <summary>The weapons (issue 12) still throw once flying; nothing else may.</summary>
	static readonly string[] pending = { "WeaponsController.Update", "WeaponsController.OnSwitchWeaponEnd" };

	/// <summary>
	/// Creates the parent folders first; with base64 set, the text is decoded and written as bytes,
	/// otherwise written as text.
	/// </summary>
	static void Write(string dir, string path, string text, bool base64 = false) {
		Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, path)));
		if (base64) File.WriteAllBytes(Path.Combine(dir, path), Convert.FromBase64String(text));
		else File.WriteAllText(Path.Combine(dir, path), text);
	}

	/// <summary>A mod folder with the "Dusk" environment, as the mod tool writes one.</summary>
	static string Folder() {
		// Starts from a campaign folder on island 1 with seed 42, then adds the Dusk environment:
		// its palette image and one-pixel ground, skybox and water textures.
		string dir = CampaignTests.Folder(1, 42);
		Write(dir, "Mod/Pack/Environments/Dusk/environment.png", Palette, true);
		foreach (string texture in new[] { "ground", "skybox", "water" }) Write(dir, "Mod/Pack/Environments/Dusk/" + texture + ".png", Pixel, true);
		return dir;
	}

	[Fact]
	public void ChosenCustomMissionIsBuiltFromItsFilesThenTheTitleWithTheCampaignUnchanged() {
		string dir = Folder();
		Write(dir, "Mod/Pack/Worlds/Rock/world.json", "{\"seed\":7}");
		foreach (string map in new[] { "heightMap", "tempMap", "moistMap" }) Write(dir, "Mod/Pack/Worlds/Rock/" + map + ".png", GreyMap, true);
		// Each mission's spawns (grid x, height, row) and the log lines they give: buildings stand on the map's height times maxElevation.
		var sites = new Dictionary<string, string[]> {
			{ "Strike", new[] { "CommandCenter at (1.0, 0.0, 2.0), world (72.2, 180.0, 125.0)", "Tower at (2.0, 0.0, 1.0), world (180.4, 120.0, 62.5)" } },
			{ "Harbour", new[] { "CommandCenter at (2.0, 0.0, 2.0), world (144.3, 240.0, 125.0)" } },
		};
		// Doubled braces are literal braces in string.Format; arguments 1, 2, "CommandCenter",
		// "true" give position [1,0,2], resource Buildings/CommandCenter and a mission objective.
		string spawn = "{{\"position\":[{0},0,{1}],\"rotation\":[0,0,0],\"resourceName\":\"Buildings/{2}\",\"team\":2,\"isMissionObjective\":{3}}}";
		// The heights behind the dictionary's world values: rows are counted from the bottom, so
		// Strike's command centre at (1, 2) reads 0.6 from the second row of the map comment, and
		// 0.6 times maxElevation 300 gives 180.
		Write(dir, "Mod/Pack/Missions/Strike.mission.json", "{\"name\":\"Strike\",\"description\":\"Hit the HQ\",\"site\":{\"worldName\":\"Rock\",\"environmentName\":\"Dusk\",\"playerStartPosition\":[3,20,0],\"maxElevation\":300,\"spawns\":["
			+ string.Format(spawn, 1, 2, "CommandCenter", "true") + "," + string.Format(spawn, 2, 1, "Tower", "false") + "]}}");
		Write(dir, "Mod/Pack/Missions/Harbour.mission.json", "{\"name\":\"Harbour\",\"description\":\"Take the port\",\"site\":{\"worldName\":\"Rock\",\"environmentName\":\"Dusk\",\"playerStartPosition\":[0,20,0],\"maxElevation\":300,\"spawns\":["
			+ string.Format(spawn, 2, 2, "CommandCenter", "true") + "]}}");
		string progress = File.ReadAllText(Path.Combine(dir, "Save", "PlayerProgress_1.sav"));

		// The list, the selection moved past the back entry onto each row, the second row started
		// and launched from the hangar, then the island's end and the debriefing.
		string down = "axis UIVertical -1\nwait 0.1\naxis UIVertical 0\nwait 0.1\nscreen";
		// After the two down steps, the second submit, launch and landing on the island; F10 and
		// the I R WINNAR! click end the island, and the last submit leaves the debriefing for the
		// title.
		string output = HostRun.Run(dir, "press UISubmit", "wait 1.5", "screen", "click Custom Mission", "wait 0.5", down, down,
			"press UISubmit", "wait 2", "press UISubmit", "wait 0.5", "press UISubmit", "wait 2", "screen", "wait 5", "key F10", "wait 0.1", "click I R WINNAR!", "wait 2", "press UISubmit", "wait 2", "scene");

		Assert.Contains("title_custom_mission: Custom Mission\n", output.Replace("\r", ""));
		// Rows are keyed by index digit plus name and deduplicated, because the list's order of
		// the two missions is not fixed and each listing repeats them.
		string[] rows = Regex.Matches(output, @"CustomMissionMenuButton_(\d)/Text: (\w+)").Select(m => m.Groups[1].Value + m.Groups[2].Value).Distinct().ToArray();
		Assert.Equal(2, rows.Length);
		// The first character is the button index, so first and second are the missions on buttons
		// 0 and 1.
		string first = rows.Single(r => r[0] == '0').Substring(1), second = rows.Single(r => r[0] == '1').Substring(1);
		Assert.Contains("CustomMissionMenu/Mission/Name: " + first + "\n", output.Replace("\r", ""));
		Assert.Contains("CustomMissionMenu/Mission/Name: " + second + "\n", output.Replace("\r", ""));
		// The description checked is that of whichever mission sits on button 1, the one launched.
		Assert.Contains("CustomMissionMenu/Mission/Description: " + (second == "Strike" ? "Hit the HQ" : "Take the port"), output);
		Assert.Single(Regex.Matches(output, "Game mode set to: CustomMission"));
		Assert.Contains("Director/TweenText/Text: < " + second + " >", output);
		// The launched mission's spawns must appear in the log in order and with nothing else
		// spawned; line ends are trimmed to drop carriage returns.
		Assert.Equal(sites[second].Select(s => "Site spawned: " + s), Regex.Matches(output, "Site spawned: .*").Select(m => m.Value.TrimEnd()));
		// The world is loaded from the mod folder reached through Data/.., with the seed from
		// world.json and the 4x4 size of its maps.
		Assert.Contains("Continent loaded: " + Path.Combine(dir, "Data/../Mod/Pack/Worlds/Rock") + ", seed 7, 4x4", output);
		Assert.DoesNotContain("Continent generated", output);
		Assert.Contains(DuskApplied, output);
		// The run finishes on the title after the debriefing, and the campaign progress file is
		// byte for byte what it was before.
		Assert.EndsWith("scene 2 title", output.TrimEnd());
		Assert.Equal(progress, File.ReadAllText(Path.Combine(dir, "Save", "PlayerProgress_1.sav")));
		// Each logged exception's first stack frame must be one of the pending ones.
		foreach (Match m in Regex.Matches(output, @"\[Exception\][^\n]*\n\s+at ([\w.]+)")) Assert.Contains(m.Groups[1].Value, pending);
	}

	[Fact]
	public void ModEnvironmentIsListedByItsFolderNameAndAppliedInTheIsland() {
		string dir = Folder();
		// Options, Environment, pick Dusk, two cancels back to the title, then Campaign to reach
		// the island with that choice.
		string output = HostRun.Run(dir, "press UISubmit", "wait 1.5", "click Options", "wait 0.5", "click Environment", "wait 0.5", "screen",
			"click Dusk", "wait 0.1", "press UICancel", "wait 0.5", "press UICancel", "wait 0.5", "click Campaign", "wait 2.5", "scene");

		Assert.Contains("EnvironmentMenu/Controls/EnvironmentMenuButton_0/Text: blue", output);
		// The mod environment is listed by its folder name, on button 3, after the built-in
		// entries headed by blue.
		Assert.Contains("EnvironmentMenu/Controls/EnvironmentMenuButton_3/Text: Dusk", output);
		Assert.Contains("scene 3 campaign", output);
		Assert.Contains(DuskApplied, output);
		// Only Dusk is applied; the built-in blue environment must not be logged.
		Assert.DoesNotContain("Environment blue", output);
		CampaignTests.NothingElseThrows(output);
	}
}
