using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class WeaponTests {
	/// <summary>A folder past the language menu and the tutorial, on island 1 with a mission of
	/// that target and seed.</summary>
	static string Folder(string target, int seed) {
		string dir = HostRun.NewFolder();
		string save = Path.Combine(dir, "Save");
		Directory.CreateDirectory(save);
		File.WriteAllText(Path.Combine(save, "GameOptions.sav"), "{\"language\":\"en\"}");
		File.WriteAllText(Path.Combine(save, "PlayerPermanentProgress.sav"), "{\"tutorialComplete\":true}");
		File.WriteAllText(Path.Combine(save, "PlayerProgress_1.sav"), "{\"islandNum\":1,\"currentGameMode\":0,\"currentMission\":{\"targetDescriptionName\":\"" + target + "\",\"difficulty\":3,\"targetCount\":1,\"seed\":" + seed + "}}");
		return dir;
	}

	/// <summary>Title → campaign → hangar → launch of the default loadout (Falcon: gun, missiles),
	/// up to the moment the weapons are live.</summary>
	static readonly string[] launch = {
		"press UISubmit", "wait 1.5", "press UISubmit", "wait 2", "press UISubmit", "wait 0.5",
		"press UISubmit", "wait 0.5", "press UISubmit", "wait 0.5", "press UISubmit", "wait 7"
	};

	static string Run(string dir, params string[] commands) {
		return HostRun.Run(dir, launch.Concat(commands).ToArray());
	}

	[Fact]
	public void Weapon2AndChangeWeaponSwitchTheWeaponOnTheHud() {
		string output = Run(Folder("command_center", 42), "screen", "press Weapon2", "wait 0.2", "screen",
			"press ChangeWeapon", "wait 0.2", "screen", "hold ChangeWeapon", "wait 0.5", "release ChangeWeapon", "wait 0.2", "screen");
		string[] shown = Regex.Matches(output, "HUD/Telemetry/weapon_shortName: (.*)").Select(m => m.Groups[1].Value).ToArray();
		Assert.Equal(new[] { "GUN", "MSL", "GUN", "MSL" }, shown.Skip(shown.Length - 4));
		CampaignTests.NothingElseThrows(output);
	}
}
