/*
 * Builds save folders placed past the language menu and the tutorial, then drives the title, the
 * hangar's loadout menus and island loading through the host. The tests check the saved loadout,
 * the sites spawned from a mission seed and the prompt for switching game mode. Other test classes
 * reuse Folder and NothingElseThrows from here.
 */
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

public class CampaignTests {
	/// <summary>No exception anywhere in the log.</summary>
	internal static void NothingElseThrows(string output) {
		Assert.DoesNotContain("[Exception]", output);
	}

	/// <summary>A folder past the language menu and the tutorial, with island <paramref name="island"/>
	/// reached and, when given, a mission of that seed (by default two command centres).</summary>
	internal static string Folder(int island, int? seed = null, string target = "command_center", int count = 2) {
		string dir = HostRun.NewFolder();
		string save = Path.Combine(dir, "Save");
		Directory.CreateDirectory(save);
		File.WriteAllText(Path.Combine(save, "GameOptions.sav"), "{\"language\":\"en\"}");
		File.WriteAllText(Path.Combine(save, "PlayerPermanentProgress.sav"), "{\"tutorialComplete\":true}");
		// The mission is written as raw JSON text, so a null seed gives the literal null, not an
		// object.
		string mission = seed == null ? "null" : "{\"targetDescriptionName\":\"" + target + "\",\"difficulty\":3,\"targetCount\":" + count + ",\"seed\":" + seed + "}";
		File.WriteAllText(Path.Combine(save, "PlayerProgress_1.sav"), "{\"islandNum\":" + island + ",\"islandName\":\"Coral Island\",\"operationName\":\"Operation Red Anvil\",\"currentGameMode\":0,\"currentMission\":" + mission + "}");
		return dir;
	}

	/// <summary>
	/// A pulse on the axis followed by its release, with a wait after each, so the menu sees one
	/// step and not a held direction.
	/// </summary>
	static string[] Move(string axis, int value) {
		return new[] { "axis " + axis + " " + value, "wait 0.1", "axis " + axis + " 0", "wait 0.1" };
	}

	[Fact]
	public void TitleToHangarChoiceSavedThenLaunchFromTheCarrier() {
		string dir = Folder(1, 42);
		// Title submit, campaign submit, then the hangar: the fighter chooser is opened and moved
		// right to the next fighter, two steps down reach a slot, whose chooser is opened and
		// cancelled, then reopened and moved right twice before launch.
		string[] commands = new[] { "press UISubmit", "wait 1.5", "press UISubmit", "wait 2", "scene", "screen", "press UISubmit", "wait 0.5", "screen" }
			.Concat(Move("UIHorizontal", 1)).Concat(Move("UIVertical", -1)).Concat(Move("UIVertical", -1))
			.Concat(new[] { "press UISubmit", "wait 0.5", "press UICancel", "wait 0.5", "screen", "press UISubmit", "wait 0.5" })
			.Concat(Move("UIHorizontal", 1)).Concat(Move("UIHorizontal", 1))
			.Concat(new[] { "screen", "press UISubmit", "wait 0.5" })
			.Concat(Move("UIVertical", 1)).Concat(Move("UIVertical", 1))
			.Concat(new[] { "press UISubmit", "wait 2", "screen" }).ToArray();
		string output = HostRun.Run(dir, commands);

		Assert.Contains("scene 3 campaign", output);
		Assert.Contains("CampaignMenu/Main/Mission/island: Coral Island", output);
		Assert.Contains("CampaignMenu/Main/Mission/operation: Operation Red Anvil", output);
		Assert.Contains("CampaignMenu/Main/Mission/objective: 2x HQ", output);
		Assert.Contains("CampaignMenu/Loadout/FighterChooser/Name: F-1 Falcon", output);
		Assert.Contains("CampaignMenu/Loadout/FighterChooser/Stats: 100 | 6000 | 30 | 0.25", output);
		Assert.Contains("CampaignMenu/Loadout/FighterChooser/Name: A-2 Hawk", output);
		// The screen after the cancel: the slot's chooser is closed.
		Assert.DoesNotContain("ItemChooser", output.Split("CampaignMenu/Cash:")[3]);
		Assert.Contains("CampaignMenu/Loadout/Slots/ItemChooser/Name: BMB Iron bomb", output);

		using (JsonDocument options = JsonDocument.Parse(File.ReadAllText(Path.Combine(dir, "Save", "PlayerOptions_1.sav")))) {
			Assert.Equal("Hawk", options.RootElement.GetProperty("currentLoadoutName").GetString());
			string hawk = options.RootElement.GetProperty("loadouts").GetProperty("Hawk").GetString();
			// The Hawk loadout is seven slots: the gun, the bomb picked in the slot chooser, four
			// empty slots and the grey skin.
			Assert.Contains("[\"Gun\",\"Bomb\",null,null,null,\"Skin_Grey\",null]", hawk);
		}
		Assert.Matches(@"Airbase Carrier: launching Player at \(", output);
		Assert.Contains("Director/TweenText/Text: -= Coral Island =- | Mission 1", output);
		Assert.Contains("HUD/Telemetry/aero_name: A-2", output);
		NothingElseThrows(output);
	}

	static string Sites(int seed, int count = 2) {
		// The key chord takes the folder straight into island 1's scene, which the asserted scene
		// line confirms; the site lines are then joined in log order for comparison.
		string output = HostRun.Run(Folder(1, seed, count: count), "key LeftControl LeftAlt Alpha1", "wait 0.5", "scene");
		Assert.Contains("scene 4 island_1_blue", output);
		Assert.Contains("Continent generated: seed " + seed, output);
		NothingElseThrows(output);
		return string.Join("\n", Regex.Matches(output, "Site spawned: .*").Select(m => m.Value));
	}

	[Fact]
	public void SameSeedGivesTheSameIslandOtherSeedsAnother() {
		string first = Sites(42);
		// Seed 42 with two targets places exactly two command centres and an airbase; the same
		// seed repeats the layout line for line, and seed 7 gives a different one.
		Assert.Equal(2, Regex.Matches(first, "CommandCenter at").Count);
		Assert.Contains("Airbase at", first);
		Assert.Equal(first, Sites(42));
		Assert.NotEqual(first, Sites(7));

		// The last island before the boss: the hangar's briefing names 14 HQs, and the island holds them all.
		string later = HostRun.Run(Folder(12, 42, count: 14), "press UISubmit", "wait 1.5", "press UISubmit", "wait 2", "screen");
		// The briefing's count is parsed so the spawn count can be checked against the number
		// shown, not only against the literal 14.
		int named = int.Parse(Regex.Match(later, @"objective: (\d+)x HQ").Groups[1].Value);
		Assert.Equal(14, named);
		Assert.Equal(named, Regex.Matches(later, "Site spawned: CommandCenter at").Count);

		// More HQs than the command rows hold (30, endless island 28's mission): those that fit
		// stand, and the rest of the island is still placed after them.
		string crowded = Sites(42, 30);
		// With 30 requested, at least 15 but fewer than all 30 fit; the airbase must still appear
		// after the last command centre, so placement goes on past the overflow.
		Assert.InRange(Regex.Matches(crowded, "CommandCenter at").Count, 15, 29);
		Assert.Contains("Airbase at", crowded.Substring(crowded.LastIndexOf("CommandCenter at")));
	}

	[Fact]
	public void SwitchingModePastTheFirstIslandAsksFirst() {
		// Island 3 with no mission, so the progress that a mode switch resets is past the first
		// island.
		string dir = Folder(3);
		// Submit on the title, one step down, then submit brings up the confirmation prompt; each
		// run below then either cancels or accepts it.
		string[] toEndless = new[] { "press UISubmit", "wait 1.5" }.Concat(Move("UIVertical", -1)).Concat(new[] { "press UISubmit", "wait 0.2", "screen" }).ToArray();
		// A cancel returns to the title and leaves the island number at 3 in the save.
		string cancelled = HostRun.Run(dir, toEndless.Concat(new[] { "press UICancel", "wait 1.5", "scene" }).ToArray());
		Assert.Contains("PromptCanvas(Clone)/Text: Changing the game mode resets your progress. Continue?", cancelled);
		Assert.Contains("scene 2 title", cancelled);
		Assert.Contains("\"islandNum\":3", File.ReadAllText(Path.Combine(dir, "Save", "PlayerProgress_1.sav")));

		// An extra progress file for another slot; accepting the switch must delete it.
		File.WriteAllText(Path.Combine(dir, "Save", "PlayerProgress_4.sav"), "{\"islandNum\":5}");
		string accepted = HostRun.Run(dir, toEndless.Concat(new[] { "press UISubmit", "wait 1.5", "scene" }).ToArray());
		Assert.Contains("scene 3 campaign", accepted);
		Assert.Contains("Generating mission: difficulty 3", accepted);
		Assert.False(File.Exists(Path.Combine(dir, "Save", "PlayerProgress_4.sav")));
		string progress = File.ReadAllText(Path.Combine(dir, "Save", "PlayerProgress_1.sav"));
		Assert.Contains("\"islandNum\":1", progress);
		// Accepting resets the island to 1, stores game mode 5 and goes to the campaign scene with
		// a newly generated mission.
		Assert.Contains("\"currentGameMode\":5", progress);
		NothingElseThrows(accepted);
	}
}
