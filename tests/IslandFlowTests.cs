using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class IslandFlowTests {
	/// <summary>The enemies (issue 13) still throw in these; nothing else may.</summary>
	static readonly string[] pending = { "AIFlyer.FixedUpdate" };

	static void NothingElseThrows(string output) {
		foreach (Match m in Regex.Matches(output, @"\[Exception\][^\n]*\n\s+at ([\w.]+)")) {
			Assert.Contains(m.Groups[1].Value, pending);
		}
	}

	/// <summary>A folder past the tutorial on island 1 ("Nowhere Island", a name no biome list holds)
	/// with a command-centre mission of that seed and count.</summary>
	static string Folder(int seed = 42, int targets = 2) {
		string dir = HostRun.NewFolder();
		string save = Path.Combine(dir, "Save");
		Directory.CreateDirectory(save);
		File.WriteAllText(Path.Combine(save, "GameOptions.sav"), "{\"language\":\"en\"}");
		File.WriteAllText(Path.Combine(save, "PlayerPermanentProgress.sav"), "{\"tutorialComplete\":true}");
		File.WriteAllText(Path.Combine(save, "PlayerProgress_1.sav"), "{\"islandNum\":1,\"islandName\":\"Nowhere Island\",\"operationName\":\"Operation Red Anvil\",\"currentGameMode\":0,\"currentMission\":{\"targetDescriptionName\":\"command_center\",\"difficulty\":3,\"targetCount\":" + targets + ",\"seed\":" + seed + "}}");
		return dir;
	}

	/// <summary>The title's debug key into the first island's scene, which launches at once.</summary>
	const string Launch = "key LeftControl LeftAlt Alpha1";
	/// <summary>Title → campaign → hangar → launch; 7 s later the player has the controls.</summary>
	internal static readonly string[] hangarLaunch = { "press UISubmit", "wait 1.5", "press UISubmit", "wait 2", "press UISubmit", "wait 0.5", "press UISubmit", "wait 0.5", "press UISubmit", "wait 7" };

	/// <summary>The folder with the rocket pod researched and the Falcon armed with the gun and
	/// <paramref name="weapons"/> (by default the rocket pod alone) in the slots after it.</summary>
	internal static string WithRockets(string dir, string weapons = "\\\"Rockets\\\",null,null") {
		File.WriteAllText(Path.Combine(dir, "Save", "PlayerPermanentProgress.sav"), "{\"tutorialComplete\":true,\"techNames\":[\"Rockets\"],\"itemNames\":{\"Rockets\":1}}");
		File.WriteAllText(Path.Combine(dir, "Save", "PlayerOptions_1.sav"), "{\"currentLoadoutName\":\"Falcon\",\"loadouts\":{\"Falcon\":\"{\\\"aeroName\\\":\\\"Falcon\\\",\\\"slotPrefabNames\\\":[\\\"Gun\\\"," + weapons + ",null,\\\"Skin_Grey\\\",null]}\"}}");
		return dir;
	}

	static string[] Move(string axis, int value) {
		return new[] { "axis " + axis + " " + value, "wait 0.1", "axis " + axis + " 0", "wait 0.1" };
	}

	/// <summary>With 12 tech points (level 1 needs 10) the player dives into the ground: no one is
	/// left, so the game is over; the count-up reaches level 1, submit opens the research, submit
	/// picks the rocket pod, and the campaign hangar offers it for the second slot.</summary>
	[Fact]
	public void DeathWithNoOneLeftCountsUpResearchesAndTheHangarOffersIt() {
		string dir = Folder();
		File.WriteAllText(Path.Combine(dir, "Save", "PlayerPermanentProgress.sav"), "{\"tutorialComplete\":true,\"techPoints\":12}");
		string[] commands = hangarLaunch.Concat(new[] { "axis Throttle 1", "axis Pitch -1", "wait 2", "axis Pitch 0" })
			.Concat(Enumerable.Repeat(new[] { "wait 0.25", "screen" }, 16).SelectMany(c => c))
			.Concat(new[] { "press UISubmit", "wait 1", "screen", "press UISubmit", "wait 2", "scene", "press UISubmit", "wait 0.5" })
			.Concat(Move("UIVertical", -1)).Concat(Move("UIVertical", -1)).Concat(new[] { "press UISubmit", "wait 0.5" })
			.Concat(Enumerable.Repeat(Move("UIHorizontal", 1), 3).SelectMany(c => c)).Concat(new[] { "screen" }).ToArray();
		string output = HostRun.Run(dir, commands);

		Assert.Contains("Director/TweenText/Text: You Died", output);
		Assert.Contains("Director/GameOver/Scoreboard/left/KilledBy: F-1", output);
		Assert.Contains("Director/GameOver/Scoreboard/left/Deaths: 1", output);
		Assert.Contains("page=game_test category=islandNum_1 action=died", output);
		int before = output.IndexOf("Director/GameOver/TechLevel/techlevel: 0"), after = output.IndexOf("Director/GameOver/TechLevel/techlevel: 1");
		Assert.True(before >= 0 && after > before, "count-up from level 0 to 1");
		Assert.Contains("Director/GameOver/TechLevel/next: Next: 20", output);
		Assert.Contains("Director/GameOver/TechChooser/Name: RKT Rocket pod", output);
		Assert.Contains("Tech chosen, levels remain: 0", output);
		string permanent = File.ReadAllText(Path.Combine(dir, "Save", "PlayerPermanentProgress.sav"));
		Assert.Contains("\"techNames\":[\"Rockets\"]", permanent);
		Assert.Contains("\"deaths\":1", permanent);
		Assert.Contains("\"unlockedWeaponNames\":[\"Rockets\"]", File.ReadAllText(Path.Combine(dir, "Save", "PlayerProgress_1.sav")));
		Assert.Contains("scene 3 campaign", output);
		Assert.EndsWith("CampaignMenu/Loadout/Slots/ItemChooser/Name: RKT Rocket pod", Regex.Matches(output, "CampaignMenu/Loadout/Slots/ItemChooser/Name: .*").Last().Value.TrimEnd());
		NothingElseThrows(output);

		// Co-op (a gamepad for player 2): player 1's crash leaves player 2 flying, whose crash then ends the game.
		string[] coop = { "press UISubmit", "wait 1.5", "axis UIVertical -1", "wait 0.1", "axis UIVertical 0", "wait 0.1", "axis UIVertical -1", "wait 0.1", "axis UIVertical 0", "wait 0.1",
			"press UISubmit", "wait 2", "press UISubmit", "wait 0.5", "press UISubmit 1", "wait 0.5", "press UISubmit", "wait 0.5", "press UISubmit 1", "wait 8" };
		string both = HostRun.Run(Folder(), null, 1, coop.Concat(new[] { "axis Throttle 1", "axis Pitch -1", "wait 2", "axis Pitch 0", "wait 4", "screen",
			"axis Throttle 1 1", "axis Pitch -1 1", "wait 2", "axis Pitch 0 1", "wait 4", "screen" }).ToArray());
		string[] deaths = both.Split("Player Died :(");
		Assert.Equal(3, deaths.Length);
		Assert.DoesNotContain("action=died", deaths[1]);
		Assert.Contains("Director/TweenText/Text: You Died", deaths[1]);
		Assert.Contains("Player2/HUD/Telemetry/aero_name: F-1", deaths[1]);
		Assert.Contains("action=died", deaths[2]);
		Assert.Contains("Player2/TweenText/Text: You Died", deaths[2]);
		Assert.Contains("Director/GameOver/Scoreboard_2/left/KilledBy: F-1", deaths[2]);
		Assert.Contains("Director/GameOver/TechLevel/techlevel: 0", deaths[2]);
		NothingElseThrows(both);
	}

	/// <summary>With the rocket pod researched and on the Falcon, and in god mode (the cheat menu's,
	/// so the defenders' fire spares the run), the player turns back to the carrier while targeting
	/// ground targets (Weapon2, Target) and destroying each with the debug key (Ctrl+K); the island's
	/// one command centre is the eleventh of fourteen. The landing then ends the island.</summary>
	[Fact]
	public void CommandCentreDownALandingEndsTheIslandIntoTheDebriefingAndTheNextIsland() {
		string dir = WithRockets(Folder(10, 1));
		// God Mode (the cheat menu) keeps the island's enemies from ending the flight.
		string[] commands = hangarLaunch.Concat(new[] { "key F10", "click God Mode", "key F10", "axis Throttle -1", "axis Yaw 1", "press Weapon2", "wait 0.1" })
			.Concat(Enumerable.Repeat(new[] { "press Target", "wait 0.2", "key LeftControl K" }, 14).SelectMany(c => c))
			.Concat(new[] { "screen", "wait 4.6", "axis Yaw 0", "axis Throttle 1", "wait 0.2", "axis Throttle 0", "wait 16", "screen", "press UISubmit", "wait 2", "scene", "screen" }).ToArray();
		string output = HostRun.Run(dir, commands);

		Assert.Contains("KILL: Player destroyed CommandCenter", output);
		Assert.Contains("Director/TweenText/Text: Mission Complete", output);
		Assert.Contains("Player successfully landed", output);
		Assert.Single(Regex.Matches(output, "launching Player"));
		Assert.Contains("Director/Debriefing/IslandNum/Text: Day 1 : Nowhere Island", output);
		Assert.Matches("Director/Debriefing/Details/KillList: .*x1 HQ", output);
		Assert.Contains("Achievement unlocked: island_1", output);
		Assert.Contains("scene 3 campaign", output);
		string progress = File.ReadAllText(Path.Combine(dir, "Save", "PlayerProgress_1.sav"));
		Assert.Contains("\"islandNum\":2", progress);
		Assert.DoesNotContain("Nowhere Island", progress);
		Assert.Matches(@"CampaignMenu/Main/Mission/island: \w+ Island", output);
		Assert.Contains("page=game_test category=islandNum_2 action=start", output);
		NothingElseThrows(output);
	}

	/// <summary>A fighter-wing mission (island 1: one wing of three, "3x Bandits"): in god mode the player
	/// locks and downs the fighters that close in (Target, Ctrl+K) until the wing is gone.</summary>
	[Fact]
	public void FighterWingDownCompletesTheMission() {
		string[] commands = new[] { Launch, "key F10", "click God Mode", "key F10", "wait 6" }
			.Concat(Enumerable.Repeat(new[] { "press Target", "wait 0.2", "key LeftControl K", "wait 0.3" }, 8).SelectMany(c => c))
			.Concat(new[] { "screen" }).ToArray();
		string output = HostRun.Run(CampaignTests.Folder(1, 77, "fighter_wing", 1), commands);

		Assert.Contains("Site spawned: FighterWing", output);
		Assert.Contains("KILL: Player destroyed EnemyFighter", output);
		Assert.Contains("Director/TweenText/Text: Mission Complete", output);
		CampaignTests.NothingElseThrows(output);
	}

	/// <summary>Paused 3 s between 3 s flown (each pause saves; quitting saves the play time).</summary>
	[Fact]
	public void PauseStopsTimeUntilPressedAgainSubmitQuitsRestartReloads() {
		string dir = Folder();
		string output = HostRun.Run(dir, Launch, "wait 8", "press Pause", "screen", "wait 3", "press Pause", "screen", "wait 3", "press Pause", "press UISubmit", "wait 2", "scene");
		string[] screens = output.Split("Director/Paused/Title: Paused");
		Assert.Equal(2, screens.Length);
		Assert.Contains("scene 3 campaign", output);
		double played = double.Parse(Regex.Match(File.ReadAllText(Path.Combine(dir, "Save", "PlayerProgress_1.sav")), "\"inGameTime\":([0-9.]+)").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
		Assert.InRange(played, 5.5, 7);
		NothingElseThrows(output);

		string restarted = HostRun.Run(dir, Launch, "wait 7", "press Pause", "click Restart", "wait 2", "scene");
		Assert.Equal(2, Regex.Matches(restarted, "launching Player").Count);
		Assert.Contains("scene 4 island_1_blue", restarted);
		NothingElseThrows(restarted);
	}
}
