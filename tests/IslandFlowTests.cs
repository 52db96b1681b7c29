using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class IslandFlowTests {
	/// <summary>The flight model (issue 11) and the weapons (issue 12) still throw in these; nothing else may.</summary>
	static readonly string[] pending = { "FlightController.Update", "FlightCamera.FollowPuppet", "Airfoil.FixedUpdate", "AIFlyer.FixedUpdate", "WeaponsController.Update", "WeaponsController.OnSwitchWeaponEnd" };

	static void NothingElseThrows(string output) {
		foreach (Match m in Regex.Matches(output, @"\[Exception\][^\n]*\n\s+at ([\w.]+)")) {
			Assert.Contains(m.Groups[1].Value, pending);
		}
	}

	/// <summary>A folder past the tutorial on island 1 ("Nowhere Island", a name no biome list holds)
	/// with a command-centre mission.</summary>
	static string Folder() {
		string dir = HostRun.NewFolder();
		string save = Path.Combine(dir, "Save");
		Directory.CreateDirectory(save);
		File.WriteAllText(Path.Combine(save, "GameOptions.sav"), "{\"language\":\"en\"}");
		File.WriteAllText(Path.Combine(save, "PlayerPermanentProgress.sav"), "{\"tutorialComplete\":true}");
		File.WriteAllText(Path.Combine(save, "PlayerProgress_1.sav"), "{\"islandNum\":1,\"islandName\":\"Nowhere Island\",\"operationName\":\"Operation Red Anvil\",\"currentGameMode\":0,\"currentMission\":{\"targetDescriptionName\":\"command_center\",\"difficulty\":3,\"targetCount\":2,\"seed\":42}}");
		return dir;
	}

	const string Launch = "key LeftControl LeftAlt Alpha1";

	[Fact]
	public void IslandEndsDebriefsAndTheNextIslandLoads() {
		string dir = Folder();
		string output = HostRun.Run(dir, Launch, "wait 7", "key F10", "wait 0.1", "click I R WINNAR!", "wait 2", "screen", "press UISubmit", "wait 2", "scene", "screen");

		Assert.Contains("Director/Debriefing/IslandNum/Text: Day 1 : Nowhere Island", output);
		Assert.Contains("Director/Debriefing/Details/Kills: 0", output);
		Assert.Contains("Achievement unlocked: island_1", output);
		Assert.Contains("scene 3 campaign", output);
		string progress = File.ReadAllText(Path.Combine(dir, "Save", "PlayerProgress_1.sav"));
		Assert.Contains("\"islandNum\":2", progress);
		Assert.DoesNotContain("Nowhere Island", progress);
		Assert.Matches(@"CampaignMenu/Main/Mission/island: \w+ Island", output);
		Assert.Contains("page=game_test category=islandNum_2 action=start", output);
		NothingElseThrows(output);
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
