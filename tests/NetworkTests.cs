using System.Text.RegularExpressions;
using Xunit;

public class NetworkTests {
	/// <summary>Network play (its start has no scene entry: the hub's Director gets StartServer and
	/// TryConnect as the UI's events would): the client gets the server's seed, and a launch from the
	/// hangar spawns the peer's aircraft through the Server beside the player's.</summary>
	[Fact]
	public void ServerAndClientShareTheSeedAndALaunchSpawnsThePeer() {
		string output = HostRun.Run(CampaignTests.Folder(1, 42), "press UISubmit", "wait 1.5", "press UISubmit", "wait 2",
			"message Director StartServer", "message Director TryConnect", "press UISubmit", "wait 0.5",
			"axis UIVertical 1", "wait 0.1", "axis UIVertical 0", "wait 0.1", "axis UIVertical 1", "wait 0.1", "axis UIVertical 0", "wait 0.1",
			"press UISubmit", "wait 8", "screen");

		Assert.Contains("NETWORK: Server Online", output);
		string seed = Regex.Match(output, @"NETWORK: Synced seed with client: (-?\d+)").Groups[1].Value;
		Assert.Contains("NETWORK [RPC] : SyncSeed " + seed + "\nNETWORK: Joined server as client", output);
		Assert.Contains("0 has spawned.", output);
		Assert.Equal(2, Regex.Matches(output, "(?m)^Player/HealthBar:").Count);
		CampaignTests.NothingElseThrows(output);
	}
}
