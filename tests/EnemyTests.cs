using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class EnemyTests {
	/// <summary>Island 1 of a command-centre mission of that seed, launched at once from the title
	/// (the debug keys), with the saved loadout.</summary>
	static string Island(int seed, params string[] commands) {
		return Island(CampaignTests.Folder(1, seed), commands);
	}

	static string Island(string dir, params string[] commands) {
		string output = HostRun.Run(dir, new[] { "key LeftControl LeftAlt Alpha1" }.Concat(commands).ToArray());
		Assert.Contains("Airbase Carrier: launching Player", output);
		CampaignTests.NothingElseThrows(output);
		return output;
	}

	static int[] Distances(string output, string what) {
		return Regex.Matches(output, what + " at (\\d+) m").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
	}

	[Fact]
	public void ATowerBesideTheCarrierTurnsToThePlayerAndHitsIt() {
		// Seed 42 puts a sea tower 86 m from the carrier's deck.
		string output = Island(42, "wait 4", "screen");
		Assert.Contains("turret opens fire on Player at 86 m", output);
		Assert.Matches("Player/HealthBar: \\[health [1-5]/5\\]", output);
	}

	[Fact]
	public void APatrolFighterClosesOnThePlayerAndShootsItUp() {
		// Seed 7 keeps the towers out of range of the way north; the player eases off the throttle.
		string output = Island(7, "wait 6.5", "axis Throttle -1", "wait 0.7", "axis Throttle 0", "wait 4.8", "screen");
		Assert.True(Distances(output, "EnemyFighter opens fire on Player").Min() < Distances(output, "EnemyFighter engages Player").Min());
		Assert.Matches("Player/HealthBar: \\[health [1-4]/5\\]", output);
	}

	[Fact]
	public void KillingATowerRaisesTheThreatAndSendsAPatrolAfterThePlayer() {
		// Seed 9 has a tower on the way north; a bomb dropped at once from the Falcon falls on it.
		string dir = CampaignTests.Folder(1, 9);
		File.WriteAllText(Path.Combine(dir, "Save", "PlayerOptions_1.sav"), "{\"currentLoadoutName\":\"Falcon\",\"loadouts\":{\"Falcon\":\"{\\\"aeroName\\\":\\\"Falcon\\\",\\\"slotPrefabNames\\\":[\\\"Gun\\\",\\\"Bomb\\\",null,null,null,\\\"Skin_Grey\\\",null]}\"}}");
		string output = Island(dir, "wait 6.35", "press Weapon2", "press Fire", "wait 3", "screen");
		string after = output.Substring(output.IndexOf("KILL: Player destroyed turret"));
		Assert.Contains("Threat level: 1", after);
		// Difficulty 1 at threat level 1: two fighters.
		Assert.Contains("Reinforcements spawned! 2x fighter", after);
		Assert.True(Regex.Matches(after.Substring(after.IndexOf("Reinforcements spawned!")), "EnemyFighter engages Player").Count >= 2);
		Assert.Contains("Director/ThreatLevelUp: THREAT LEVEL UP", after);
	}
}
