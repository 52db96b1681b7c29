using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>On island 1 of seed 42 (CampaignTests.Folder), launched from the carrier heading north at
/// 200: a turret lies 3° left and 1° low, 1100 ahead, another 90 beyond it.</summary>
public class WeaponTests {
	/// <summary>Title → campaign → hangar → launch; 7 s later the weapons are live.</summary>
	static readonly string[] launch = {
		"press UISubmit", "wait 1.5", "press UISubmit", "wait 2", "press UISubmit", "wait 0.5",
		"press UISubmit", "wait 0.5", "press UISubmit", "wait 0.5", "press UISubmit", "wait 7"
	};

	/// <summary>The nose put on the near turret: a touch of left yaw and of down pitch.</summary>
	static readonly string[] aimAtTurret = { "axis Yaw -1", "wait 0.07", "axis Yaw 0", "axis Pitch -1", "wait 0.05", "axis Pitch 0" };

	static readonly string[] pullUp = { "axis Pitch 1", "wait 1", "axis Pitch 0", "wait 1" };

	/// <summary>In God Mode (the cheat menu) the player flies north past the island's radar range, where
	/// its fighters give up the chase, and eases off till one of them, flying on, has passed him
	/// high on the right. Target picks it, a turn to the right brings it into the missile's cone
	/// and the lock completes.</summary>
	static readonly string[] lockOnAFighter = { "key F10", "click God Mode", "key F10", "wait 30", "axis Throttle -1", "wait 17",
		"axis Throttle 1", "press Weapon2", "press Target", "axis Yaw 1", "wait 2", "axis Yaw 0", "wait 0.7" };

	static string Run(string dir, params string[] commands) {
		string output = HostRun.Run(dir, launch.Concat(commands).ToArray());
		CampaignTests.NothingElseThrows(output);
		return output;
	}

	[Fact]
	public void GunShotsLowerATurretsHealthKillItAndPayScrapAndTech() {
		string output = Run(CampaignTests.Folder(1, 42), aimAtTurret.Concat(new[] { "wait 0.8", "screen", "hold Gun", "wait 2.3", "screen", "release Gun" }).Concat(pullUp).Concat(new[] { "screen" }).ToArray());
		int[] ammo = Regex.Matches(output, "HUD/Telemetry/weapon_ammo: (\\d+)").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
		Assert.True(ammo[ammo.Length - 3] == 800 && ammo[ammo.Length - 2] < 800, string.Join(",", ammo));
		Assert.Matches("Island/Scenery/Tower/turret/HealthBar: \\[health \\d/5\\]", output);
		Assert.Contains("KILL: Player destroyed turret", output);
		string after = output.Substring(output.IndexOf("KILL:"));
		Assert.Contains("HUD/Telemetry/scrap_up: +50", after);
		Assert.Contains("HUD/Telemetry/scrap: 50", after);
		Assert.Contains("HUD/Telemetry/tech: 1", after);
	}

	[Fact]
	public void TargetLocksAnEnemyFighterAndTheMissileFliesToItAndDowns() {
		// The missile fired once the lock completes runs the fighter down from behind.
		string output = Run(CampaignTests.Folder(1, 42), lockOnAFighter.Concat(new[] { "screen", "press Fire", "wait 8" }).ToArray());
		Assert.Contains("HUD/Telemetry/weapon_shortName: MSL", output);
		string after = output.Substring(output.LastIndexOf("HUD/Telemetry/weapon_shortName"));
		Assert.Contains("KILL: Player destroyed EnemyFighter", after);
		Assert.Contains("Bandit down! : EnemyFighter", after);
	}

	/// <summary>Switching to the gun once the lock on the fighter completes ends the lock on the HUD
	/// too: its marker is put away, not left up for the next lock to show at once.</summary>
	[Fact]
	public void SwitchingToTheGunEndsTheLockOnTheHud() {
		bool markerUp = true;
		HostRun.Run(CampaignTests.Folder(1, 42), game => {
			System.Type hud = game.GetType("Telemetry");
			object telemetry = hud.BaseType.Assembly.GetType("UnityEngine.Object").GetMethod("FindObjectOfType", new[] { typeof(System.Type) }).Invoke(null, new object[] { hud });
			dynamic reticle = hud.GetField("lockonReticle", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(telemetry);
			markerUp = reticle.transform.GetChild(0).gameObject.activeSelf;
		}, launch.Concat(lockOnAFighter).Concat(new[] { "press Weapon1", "wait 0.1" }).ToArray());
		Assert.False(markerUp);
	}

	/// <summary>With the rocket pod (ground targets) on island 10 of seed 1, in god mode, the player
	/// circles by the island, where 17 ground targets stay in radar range. Target, pressed again and
	/// again, steps through them: the 18th press comes round to the HQ, which Ctrl+K destroys. More
	/// targets come into range while the player holds one; Target then goes on stepping through the
	/// new list (it no longer swaps between the two nearest), and its 52nd press is an airbase.</summary>
	[Fact]
	public void TargetStepsThroughTheGroundTargetsInRange() {
		string[] commands = IslandFlowTests.hangarLaunch.Concat(new[] { "key F10", "click God Mode", "key F10", "axis Yaw 1", "press Weapon2", "wait 4.6" })
			.Concat(Enumerable.Repeat(new[] { "press Target", "wait 0.1" }, 18).SelectMany(c => c)).Concat(new[] { "key LeftControl K", "wait 0.1" })
			.Concat(Enumerable.Repeat(new[] { "press Target", "wait 0.1" }, 52).SelectMany(c => c)).Concat(new[] { "key LeftControl K", "wait 0.1" }).ToArray();
		string output = HostRun.Run(IslandFlowTests.WithRockets(CampaignTests.Folder(10, 1)), commands);
		string[] kills = Regex.Matches(output, "KILL: Player destroyed (.*)").Select(m => m.Groups[1].Value).ToArray();
		Assert.Equal(new[] { "CommandCenter", "Airbase" }, kills);
		CampaignTests.NothingElseThrows(output);
	}

	/// <summary>With the missile and the rocket pod (ground targets) on the Falcon, in god mode:
	/// 11.4 s after the weapons are live, Target with the missile holds a fighter; switching to the
	/// rockets swaps it for a ground target, though six of each are in range then, and Ctrl+K
	/// destroys that one.</summary>
	[Fact]
	public void SwitchingToTheRocketsSwapsAHeldFighterForAGroundTarget() {
		string dir = IslandFlowTests.WithRockets(CampaignTests.Folder(1, 42), "\\\"Missile\\\",\\\"Rockets\\\",null");
		string output = HostRun.Run(dir, IslandFlowTests.hangarLaunch.Concat(new[] { "key F10", "click God Mode", "key F10", "press Weapon2", "wait 11.4",
			"press Target", "wait 0.1", "press Weapon3", "wait 0.1", "screen", "key LeftControl K", "wait 0.1" }).ToArray());
		Assert.Contains("HUD/Telemetry/weapon_shortName: RKT", output);
		Assert.Contains("KILL: Player destroyed turret", output);
		CampaignTests.NothingElseThrows(output);
	}

	[Fact]
	public void ABombsBlastDestroysTheTurretItFallsBesideNotTheOneBeyondItsRadius() {
		string dir = CampaignTests.Folder(1, 42);
		File.WriteAllText(Path.Combine(dir, "Save", "PlayerOptions_1.sav"), "{\"loadouts\":{\"Falcon\":\"{\\\"aeroName\\\":\\\"Falcon\\\",\\\"slotPrefabNames\\\":[\\\"Gun\\\",\\\"Bomb\\\",null,null,null,\\\"Skin_Grey\\\",null]}\"},\"currentLoadoutName\":\"Falcon\"}");
		string output = Run(dir, new[] { "press Weapon2" }.Concat(aimAtTurret).Concat(new[] { "wait 4.4", "press Fire" }).Concat(pullUp).Concat(new[] { "screen" }).ToArray());
		Assert.Contains("HUD/Telemetry/weapon_shortName: BMB", output);
		Assert.Single(Regex.Matches(output, "KILL: Player destroyed turret"));
		// The other turret, 90 away, has its full health: no turret's health bar shows.
		Assert.DoesNotContain("turret/HealthBar", output);
	}

	[Fact]
	public void Weapon2AndChangeWeaponSwitchTheWeaponOnTheHud() {
		string output = Run(CampaignTests.Folder(1, 42), "screen", "press Weapon2", "wait 0.2", "screen",
			"press ChangeWeapon", "wait 0.2", "screen", "hold ChangeWeapon", "wait 0.5", "release ChangeWeapon", "wait 0.2", "screen");
		string[] shown = Regex.Matches(output, "HUD/Telemetry/weapon_shortName: (.*)").Select(m => m.Groups[1].Value).ToArray();
		Assert.Equal(new[] { "GUN", "MSL", "GUN", "MSL" }, shown.Skip(shown.Length - 4));
	}
}
