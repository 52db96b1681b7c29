using System.IO;
using Xunit;

public class BoothTests {
	/// <summary>The title's booth menu (its UI message) and its Blue preset: the preset's mission,
	/// loadout and upgrade levels are saved, stalling is off, and the island's HUD shows the level.</summary>
	[Fact]
	public void BluePresetReachesItsIslandWithItsSavesAndUpgrades() {
		string dir = HostRun.NewFolder();
		ModTests.Write(dir, "Save/GameOptions.sav", "{\"language\":\"en\"}");
		bool stalling = true;
		string output = HostRun.Run(dir, game => stalling = !(bool)game.GetType("GameSettings").GetField("disableStalling").GetValue(null),
			"message Title EnableBoothMenu true", "wait 0.5", "screen", "click Play_Blue", "wait 1.1", "scene",
			"key F10", "click God Mode", "key F10", "wait 5", "screen");

		Assert.Contains("Title/BoothMenu/Controls/Play_Blue: Play_Blue", output);
		Assert.DoesNotContain("Title/TitleLogo", output.Substring(output.IndexOf("Play_Blue")));
		string progress = File.ReadAllText(Path.Combine(dir, "Save", "PlayerProgress_1.sav"));
		Assert.Contains("\"islandNum\":1", progress);
		Assert.Contains("\"currentMission\":{", progress);
		Assert.Contains("\"upgrades\":{\"Gun\":2,\"Missile\":2,\"Skin_Grey\":2,\"Falcon\":2}", progress);
		Assert.Contains("\"currentLoadoutName\":\"Falcon\"", File.ReadAllText(Path.Combine(dir, "Save", "PlayerOptions_1.sav")));
		Assert.Contains("scene 4 island_1_blue", output);
		Assert.False(stalling);
		Assert.Contains("HUD/Telemetry/weapon_upgrade: Mk 2", output);
		CampaignTests.NothingElseThrows(output);
	}

	/// <summary>M in the booth menu: back to the main menu, which has the focus, with island 1 saved.</summary>
	[Fact]
	public void MLeavesTheBoothForTheMainMenu() {
		string dir = HostRun.NewFolder();
		ModTests.Write(dir, "Save/GameOptions.sav", "{\"language\":\"en\"}");
		string output = HostRun.Run(dir, "message Title EnableBoothMenu true", "wait 0.5", "key M", "wait 0.5", "screen");

		Assert.Contains("Title/MainMenu/Controls/title_campaign: Campaign", output);
		Assert.DoesNotContain("Title/BoothMenu", output);
		Assert.Contains("\"islandNum\":1", File.ReadAllText(Path.Combine(dir, "Save", "PlayerProgress_1.sav")));
		Assert.DoesNotContain("[Error]", output);
	}
}
