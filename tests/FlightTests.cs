using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class FlightTests {
	/// <summary>From a folder past the tutorial on island 1 (seed 42): title → campaign → hangar → launch
	/// of the default Falcon from the carrier; 7 s later the player has the controls.</summary>
	internal static readonly string[] launch = { "press UISubmit", "wait 1.5", "press UISubmit", "wait 2", "press UISubmit", "wait 0.5", "press UISubmit", "wait 0.5", "press UISubmit", "wait 7" };

	static string Fly(params string[] commands) {
		return Fly(null, commands);
	}

	static string Fly(System.Action<System.Reflection.Assembly> then, params string[] commands) {
		string dir = CampaignTests.Folder(1, 42);
		string output = HostRun.Run(dir, then, launch.Concat(commands).ToArray());
		Assert.Contains("Airbase Carrier: launching Player", output);
		return output;
	}

	/// <summary>The HUD readout of each `screen`, in order.</summary>
	static int[] Readouts(string output, string name) {
		return Regex.Matches(output, "HUD/Telemetry/" + name + ": (\\d+)").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
	}

	/// <summary>No exception, but those of the given methods.</summary>
	static void NothingThrows(string output, params string[] pending) {
		foreach (Match m in Regex.Matches(output, @"\[Exception\][^\n]*\n\s+at ([\w.]+)")) {
			Assert.Contains(m.Groups[1].Value, pending);
		}
	}

	[Fact]
	public void ThrottlePitchAndRollRaiseSpeedAndAltitudeAndTurn() {
		string output = Fly("axis Throttle -1", "wait 3", "screen",
			"axis Throttle 1", "axis Pitch 0.5", "axis Roll 0.5", "wait 1", "axis Roll 0", "wait 1", "axis Pitch 0", "wait 2", "screen");
		int[] speed = Readouts(output, "airspeed"), altitude = Readouts(output, "altitude"), heading = Readouts(output, "heading");
		int[] throttle = Readouts(output, "throttle");
		Assert.True(throttle[0] < 50 && throttle[1] == 100, string.Join(",", throttle));
		Assert.True(speed[1] > speed[0] + 10, string.Join(",", speed));
		Assert.True(altitude[1] > altitude[0] + 50, string.Join(",", altitude));
		Assert.NotEqual(heading[0], heading[1]);
		NothingThrows(output);
	}

	/// <summary>The wingman command F1 shows the dialog box, which slides in and out; shown twice,
	/// it ends where it began.</summary>
	[Fact]
	public void TheDialogBoxShownTwiceEndsWhereItBegan() {
		string box = null;
		string output = Fly(game => {
			object director = game.GetType("Director").GetProperty("Instance").GetValue(null);
			object transform = director.GetType().GetProperty("transform").GetValue(director);
			object found = transform.GetType().GetMethod("Find", new[] { typeof(string) }).Invoke(transform, new object[] { "DialogBox/Box" });
			box = found.GetType().GetProperty("localPosition").GetValue(found).ToString();
		}, "key F1", "wait 1", "screen", "wait 2", "key F1", "wait 3");
		Assert.Contains("Director/DialogBox/Box/Text: PORKINS: I got yer wing, boss.", output);
		Assert.Equal("(0.0, 0.0, 0.0)", box);
		NothingThrows(output);
	}

	[Fact]
	public void BelowTheStallSpeedTheWarningShowsAndTheCraftFalls() {
		// The island's enemies fire on the slow craft (issue 13): the cheat menu's God Mode keeps it flying.
		string output = Fly("key F10", "click God Mode", "key F10", "axis Throttle -1", "axis Pitch 1", "wait 5", "axis Pitch 0", "wait 3", "screen", "scene",
			"wait 3", "screen", "scene", "wait 3", "screen");
		string[] screens = output.Split("scene 3 campaign");
		int[] altitude = Readouts(output, "altitude");
		Assert.DoesNotContain("indicator_stall/text: STALL", screens[0]);
		Assert.Contains("indicator_stall/text: STALL", screens[1]);
		Assert.Contains("indicator_stall/text: STALL", screens[2]);
		Assert.True(altitude[2] < altitude[1], string.Join(",", altitude));
		NothingThrows(output);
	}

	[Fact]
	public void FlyingSlowlyIntoTheCarriersZoneLandsAndRelaunches() {
		string output = Fly("axis Throttle -1", "axis Yaw 1", "wait 7.5", "axis Yaw 0", "axis Throttle 1", "wait 0.2", "axis Throttle 0", "wait 16");
		Assert.Matches("Airbase Carrier: Player landing at [3-5]\\d", output);
		Assert.Contains("Player successfully landed", output);
		Assert.Equal(2, Regex.Matches(output, "Airbase Carrier: launching Player").Count);
		NothingThrows(output);
	}

	[Fact]
	public void DivingIntoTheGroundWrecksTheCraftAndKillsThePlayer() {
		string output = Fly("axis Throttle 1", "axis Pitch -1", "wait 2", "screen");
		Assert.Contains("Player Died :(", output);
		Assert.Contains("Bandit down! : Player", output);
		Assert.Contains("Director/TweenText/Text: You Died", output);
		Assert.DoesNotContain("HUD/Telemetry/airspeed", output.Substring(output.IndexOf("Player Died")));
		// The game-over displays are the island flow's (issue 14).
		NothingThrows(output, "Director.DoYouDied", "Director.DoGameOver");
	}
}
