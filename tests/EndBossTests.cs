using System.IO;
using System.Linq;
using Xunit;

public class EndBossTests {
	/// <summary>Ctrl+Alt+4 on the title, the gun held from the launch: it takes the shroud and the
	/// arms on the way in; a throttled loop over the boss turns the player while the boss launches,
	/// and its charge brings the core into the gun.</summary>
	static readonly string[] fight = {
		"key LeftControl LeftAlt Alpha4", "wait 3", "hold Gun", "wait 7.9", "axis Throttle -1", "axis Pitch 1", "wait 5",
		"axis Pitch 0", "axis Roll 1", "wait 3", "axis Roll 0", "axis Throttle 1", "wait 16"
	};

	/// <summary>A save at the last island, with the run's kills.</summary>
	static string Folder() {
		string dir = CampaignTests.Folder(13);
		File.WriteAllText(Path.Combine(dir, "Save", "PlayerProgress_1.sav"), "{\"islandNum\":13,\"currentGameMode\":0,\"killList\":{\"TWR\":3,\"MiG\":2}}");
		return dir;
	}

	[Fact]
	public void ThePlayersGunTakesTheBossThroughItsStagesToTheCredits() {
		string output = HostRun.Run(Folder(), fight.Concat(new[] { "scene", "screen" }).ToArray());
		string[] steps = { "KILL: Player destroyed Shroud", "Boss stage: Arms", "Boss stage: Jumpjet",
			"Endboss charges at Player", "Boss stage: Win", "scene 9 credits", "Credits/CreditsText: THE END" };
		int[] at = steps.Select(s => output.IndexOf(s)).ToArray();
		Assert.True(at.All(i => i >= 0) && at.SequenceEqual(at.OrderBy(i => i)), string.Join(", ", at));
		// The core falls to the gun, not to a ram that would down the player too.
		Assert.DoesNotContain("Player Died", output);
		CampaignTests.NothingElseThrows(output);
	}

	/// <summary>The gun let go 5 s into the last stretch spares the core: after its first charge the
	/// boss turns back to the player before it charges again (not on the timer alone, with the player
	/// out of its cone), and that charge rams the player down.</summary>
	[Fact]
	public void TheBossChargesAgainOnlyOnceItFacesThePlayer() {
		string[] spared = fight.Take(fight.Length - 1).Concat(new[] { "wait 5", "release Gun", "wait 16" }).ToArray();
		string output = HostRun.Run(Folder(), spared);
		string[] charges = output.Split("Endboss charges at Player");
		Assert.Equal(3, charges.Length);
		Assert.Contains("Player Died", charges[2]);
		Assert.DoesNotContain("Boss stage: Win", output);
		CampaignTests.NothingElseThrows(output);
	}

	[Fact]
	public void AfterTheSongTheStatsShowTheRunsKillsAndSubmitResetsProgressForTheTitle() {
		string dir = Folder();
		string output = HostRun.Run(dir, fight.Concat(new[] { "screen", "wait 30", "screen", "press UISubmit", "wait 2", "scene" }).ToArray());
		string[] screens = output.Split("Credits/CreditsText:");
		Assert.DoesNotContain("EndgameStats", screens[1]);
		Assert.Contains("Credits/EndgameStats/Kills: 3 x TWR | 2 x MiG | 1 x SHR", screens[2]);
		Assert.Contains("scene 2 title", screens[2]);
		Assert.False(File.Exists(Path.Combine(dir, "Save", "PlayerProgress_1.sav")));
		CampaignTests.NothingElseThrows(output);
	}
}
