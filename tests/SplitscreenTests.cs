using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class SplitscreenTests {
	static int[] Altitudes(string output, string hud) {
		return Regex.Matches(output, "(?m)^" + hud + "/Telemetry/altitude: (\\d+)").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
	}

	/// <summary>Co-op with a gamepad: each player picks an aircraft in their own hangar and
	/// launches it; player 2's pitch climbs only their fighter; a pause saves both slots. Without
	/// a gamepad the title's Co-op entry is greyed out.</summary>
	[Fact]
	public void CoopTwoHangarsTwoFightersEachDrivenByItsPlayer() {
		string dir = CampaignTests.Folder(1, 42);
		string output = HostRun.Run(dir, null, 1, "press UISubmit", "wait 1.5", "screen",
			"axis UIVertical -1", "wait 0.1", "axis UIVertical 0", "wait 0.1", "axis UIVertical -1", "wait 0.1", "axis UIVertical 0", "wait 0.1",
			"press UISubmit", "wait 2", "press UISubmit", "wait 0.5", "axis UIHorizontal 1", "wait 0.1", "axis UIHorizontal 0", "wait 0.1",
			"press UISubmit 1", "wait 0.5", "screen", "press UISubmit", "wait 0.5", "press UISubmit 1", "wait 8",
			"screen", "axis Pitch 1 1", "wait 1", "screen", "press Pause");

		Assert.Contains("Title/GamepadInfo: Gamepad: 'Gamepad 1' --- Host gamepad 1", output);
		Assert.Contains("Title/MainMenu/Controls/title_coop: Co-op\n", output);
		Assert.Contains("Splitscreen: player 1 sees (x:0.00, y:0.50, width:1.00, height:0.50), player 2 sees (x:0.00, y:0.00, width:1.00, height:0.50)", output);
		Assert.Contains("CampaignMenu/Loadout/FighterChooser/Name: A-2 Hawk", output);
		Assert.Contains("Player2/CampaignMenu/Loadout/FighterChooser/Name: F-1 Falcon", output);
		Assert.Contains("HUD/Telemetry/aero_name: A-2", output);
		Assert.Contains("Player2/HUD/Telemetry/aero_name: F-1", output);
		int[] p1 = Altitudes(output, "HUD"), p2 = Altitudes(output, "Player2/HUD");
		Assert.InRange(p1[p1.Length - 1] - p1[p1.Length - 2], -2, 2);
		Assert.True(p2[p2.Length - 1] - p2[p2.Length - 2] > 10);
		string save = Path.Combine(dir, "Save");
		Assert.Contains("\"currentLoadoutName\":\"Hawk\"", File.ReadAllText(Path.Combine(save, "PlayerOptions_1.sav")));
		Assert.Contains("\"currentLoadoutName\":\"Falcon\"", File.ReadAllText(Path.Combine(save, "PlayerOptions_2.sav")));
		Assert.True(File.Exists(Path.Combine(save, "PlayerProgress_2.sav")));
		CampaignTests.NothingElseThrows(output);

		string alone = HostRun.Run(CampaignTests.Folder(1), "press UISubmit", "wait 1.5", "screen");
		Assert.Contains("Title/GamepadInfo: No gamepad detected", alone);
		Assert.Contains("Title/MainMenu/Controls/title_coop: Co-op (greyed out)", alone);
	}

	/// <summary>PvP (no title entry: the title's BeginGame gets the mode as a UI message would):
	/// player 1's gun downs player 2, on the other team, who relaunches from their spawn point.
	/// Back at the title, a campaign is single-player: player 2's pause does nothing.</summary>
	[Fact]
	public void PvPKillByTheOtherTeamAndTheVictimRelaunchesThenACampaignIsSinglePlayer() {
		string output = HostRun.Run(CampaignTests.Folder(1), null, 1, "message Title BeginGame PvP_Splitscreen", "wait 1.5", "scene",
			"hold Fire", "wait 12", "screen", "release Fire",
			"scene title", "wait 0.5", "press UISubmit", "wait 1.5", "press UISubmit", "wait 2", "scene", "press Pause 1", "wait 0.2", "screen");

		Assert.Contains("scene 10 island_pvp", output);
		// Credited to player 1 only as a kill on another team.
		Assert.Contains("KILL: Player destroyed Player\nkill count: 1 x F-1", output);
		Assert.Contains("Player2/TweenText/Text: You Died", output);
		string after = output.Substring(output.IndexOf("kill count"));
		Assert.Contains("Airbase Carrier: launching Player at (0.0, 224.0, 150.0)", after);
		Assert.Contains("Player2/HUD/Telemetry/aero_name: F-1", after);
		string campaign = output.Substring(output.IndexOf("scene 3 campaign"));
		Assert.Contains("CampaignMenu/Main/Controls/Hangar: Hangar", campaign);
		Assert.DoesNotContain("Director/Paused/Title: Paused", campaign);
		CampaignTests.NothingElseThrows(output);
	}
}
