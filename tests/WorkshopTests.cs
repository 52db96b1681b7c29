/*
 * Seeds player 1's save with a chosen amount of scrap, then drives the campaign hub's aerolab with
 * scripted menu input to buy upgrade levels. Each test checks three things: the screen dumps, the
 * progress save that is rewritten afterwards, and the stats logged by the aircraft once launched.
 * Folder must prepare the save before HostRun.Run starts, and ToAerolab and Right are input
 * sequences chained into each run.
 */
using System.IO;
using System.Linq;
using Xunit;

public class WorkshopTests {
	/// <summary>
	/// The rich-text icon printed before every scrap amount on the aerolab screen, so the cost and
	/// balance asserts prefix it.
	/// </summary>
	const string Scrap = "<quad material=1 size=128 x=0 y=0 width=1 height=1/> ";

	/// <summary>The campaign's folder with <paramref name="cash"/> scrap in player 1's save.</summary>
	static string Folder(int cash) {
		string dir = CampaignTests.Folder(1, 42);
		string save = Path.Combine(dir, "Save", "PlayerProgress_1.sav");
		// Substring(1) drops the saved object's opening brace, so cash and bankCash become its
		// first members: cash 500 gives {"cash":500,"bankCash":500, followed by the rest of the
		// saved object.
		File.WriteAllText(save, "{\"cash\":" + cash + ",\"bankCash\":" + cash + "," + File.ReadAllText(save).Substring(1));
		return dir;
	}

	/// <summary>From the title into the campaign hub's aerolab (the hub's second entry).</summary>
	static readonly string[] ToAerolab = { "press UISubmit", "wait 1.5", "press UISubmit", "wait 2", "axis UIVertical -1", "wait 0.1", "axis UIVertical 0", "wait 0.1", "press UISubmit", "wait 0.5" };

	/// <summary>
	/// One step right in a menu: push the axis, wait, release, wait. Three of these move from the
	/// cannon to the fourth choice, the Falcon.
	/// </summary>
	static readonly string[] Right = { "axis UIHorizontal 1", "wait 0.1", "axis UIHorizontal 0", "wait 0.1" };

	[Fact]
	public void BuyingLevelsTakesScrapSavesThemAndTheLaunchedAircraftHasThem() {
		string dir = Folder(500);
		// Buys the cannon's level 2, then the Falcon's (the fourth choice), back to the hub, launches.
		string[] commands = ToAerolab.Concat(new[] { "screen", "press UISubmit", "wait 0.5", "screen" })
			.Concat(Right).Concat(Right).Concat(Right)
			.Concat(new[] { "press UISubmit", "wait 0.5", "press UICancel", "wait 0.5", "screen", "axis UIVertical 1", "wait 0.1", "axis UIVertical 0", "wait 0.1", "press UISubmit", "wait 0.5", "screen", "press UISubmit", "wait 2", "screen" }).ToArray();
		string output = HostRun.Run(dir, commands);

		Assert.Contains("CampaignMenu/Aerolab/Name: GUN Cannon\n", output);
		Assert.Contains("CampaignMenu/Aerolab/Cost: " + Scrap + "100", output);
		Assert.Contains("CampaignMenu/Aerolab/UpgradeStats: -> 25 | -> 1600", output);
		Assert.Contains("CampaignMenu/Aerolab/Name: GUN Cannon Mk 2", output);
		Assert.Contains("CampaignMenu/Aerolab/Pivot/MkLabel(Clone)/Text: Mk 2", output);
		// The next level's stats and cost, both of level 3.
		Assert.Contains("CampaignMenu/Aerolab/UpgradeStats: -> 35 | -> 1800", output);
		Assert.Contains("CampaignMenu/Aerolab/Cost: " + Scrap + "250", output);
		// Read right after the cannon's purchase: 500 minus its cost of 100.
		Assert.Contains("CampaignMenu/Aerolab/Scrap: Current: " + Scrap + "400", output);
		Assert.Contains("CampaignMenu/Main/Controls/Aerolab: Aerolab", output);
		Assert.Contains("CampaignMenu/Loadout/Slots/controls/slot_1/graphics/upgradeLevel: Mk 2", output);
		string progress = File.ReadAllText(Path.Combine(dir, "Save", "PlayerProgress_1.sav"));
		// The Falcon's level cost the other 150, since 400 minus 150 leaves 250.
		Assert.Contains("\"cash\":250", progress);
		Assert.Contains("\"Gun\":2", progress);
		Assert.Contains("\"Falcon\":2", progress);

		// Logged at launch; the damage 25 and range 1600 are the Mk 2 figures the aerolab
		// previewed.
		Assert.Contains("Gun upgraded: damage 25, range 1600, speed 15000, rate 0.1", output);
		Assert.Contains("HUD/Telemetry/weapon_upgrade: Mk 2", output);
		Assert.Contains("Player upgraded: hit points 120, thrust 6500", output);
		CampaignTests.NothingElseThrows(output);
	}

	[Fact]
	public void TooLittleScrapBuysNothing() {
		string dir = Folder(50);
		// With 50 scrap the cannon's cost of 100 is out of reach, so this submit must leave the
		// balance and the save as they were.
		string output = HostRun.Run(dir, ToAerolab.Concat(new[] { "press UISubmit", "wait 0.5", "screen" }).ToArray());
		Assert.Contains("CampaignMenu/Aerolab/Name: GUN Cannon\n", output);
		Assert.Contains("CampaignMenu/Aerolab/Cost: " + Scrap + "100", output);
		Assert.Contains("CampaignMenu/Aerolab/Scrap: Current: " + Scrap + "50", output);
		Assert.DoesNotContain("Upgraded", output);
		string progress = File.ReadAllText(Path.Combine(dir, "Save", "PlayerProgress_1.sav"));
		Assert.Contains("\"cash\":50", progress);
		Assert.DoesNotContain("\"Gun\":2", progress);
		CampaignTests.NothingElseThrows(output);
	}
}
