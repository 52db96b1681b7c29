using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class TutorialTests {
	/// <summary>From a fresh folder: the language, the title, Campaign, flight assist "Yes"; 13 s
	/// later (the launch, then the mission 5 s after it) the first task begins.</summary>
	static readonly string[] start = { "press UISubmit", "wait 1.5", "press UISubmit", "wait 1.5", "press UISubmit", "wait 2", "press UISubmit", "wait 13" };

	static string Run(string dir, params string[] commands) {
		return HostRun.Run(dir, start.Concat(commands).ToArray());
	}

	/// <summary>Each task by its input (a screen while its prompt shows): look; climb, bank both
	/// ways, dive; throttle down and up; the gun at the drone ahead (the climb points at it); Target,
	/// rockets, Special, Dodge while yawing left, TrackTarget twice; the turn sweeps the gun across the
	/// two drones; back toward the command centre, a shallow dive onto it with the gun; throttle off,
	/// gliding into the carrier's zone.</summary>
	static readonly string[] tutorial = {
		"screen", "axis LookHorizontal 0.5", "wait 0.2", "axis LookHorizontal 0", "wait 1",
		"axis Pitch 1", "wait 1", "screen", "axis Pitch 0", "wait 2", "axis Roll 1", "wait 0.5", "axis Roll -1", "wait 1", "axis Roll 1", "wait 0.5", "axis Roll 0",
		"axis Pitch -1", "wait 2", "axis Pitch 1", "wait 2", "axis Pitch 0",
		"axis Throttle -1", "wait 1.6", "screen", "axis Throttle 1", "hold Fire", "wait 1.6", "screen", "axis Throttle 0", "wait 1", "release Fire",
		"wait 1.5", "axis Pitch -1", "wait 1.1", "axis Pitch 0", "axis Yaw -1",
		"press Target", "screen", "wait 1.5", "press Weapon3", "screen", "wait 1.5", "press Special", "screen", "wait 1.5", "press Dodge", "screen", "wait 1.5",
		"press TrackTarget", "wait 0.2", "press TrackTarget", "screen", "hold Gun", "axis Yaw -0.4", "wait 1.4", "screen", "axis Yaw -1", "wait 1.5", "release Gun",
		"axis Yaw 1", "wait 2.3", "axis Yaw 0", "axis Pitch -1", "wait 0.72", "axis Pitch 0", "wait 6.9", "screen", "hold Gun", "wait 2.5", "screen", "release Gun",
		"axis Pitch 1", "axis Throttle -1", "wait 0.6", "axis Pitch 0", "wait 0.2", "screen", "wait 0.3", "screen", "wait 0.3", "screen", "wait 0.3", "screen", "wait 4", "screen", "wait 24", "scene"
	};

	[Fact]
	public void TheTutorialGoesTaskByTaskToTheFirstIslandAndIsNotPlayedAgain() {
		string dir = HostRun.NewFolder();
		string output = Run(dir, tutorial);
		string[] tasks = { "look", "move", "throttle", "shoot", "target", "weapon", "special", "dodge", "focus", "drones", "command", "destroy", "end" };
		Assert.Equal(tasks, Regex.Matches(output, @"MissionDirector/(\w+)/Prompt").Select(m => m.Groups[1].Value).Distinct());
		for (int i = 0; i < tasks.Length; i++) Assert.Contains("MISSION: task " + i + " completed! : " + tasks[i], output);
		Assert.Contains("KILL: Player destroyed CommandCenter", output);
		Assert.Equal(3, Regex.Matches(output, "KILL: Player destroyed TargetDrone").Count);
		Assert.Contains("Airbase Carrier: Player landing", output);
		Assert.Contains("Achievement unlocked: tutorial", output);
		Assert.Contains("scene 4 island_1_blue", output);
		Assert.Contains("\"tutorialComplete\":true", File.ReadAllText(Path.Combine(dir, "Save", "PlayerPermanentProgress.sav")));
		Assert.Matches("\"islandNum\":1\\b", File.ReadAllText(Path.Combine(dir, "Save", "PlayerProgress_1.sav")));
		Assert.DoesNotContain("current mission because it's null", output);
		// The welcome box is gone once submit (the assisted-flight answer) slid it out.
		Assert.DoesNotContain("Welcome/tutorial_welcome", output);
		CampaignTests.NothingElseThrows(output);

		string again = HostRun.Run(dir, "press UISubmit", "wait 1.5", "press UISubmit", "wait 2", "scene");
		Assert.Contains("scene 3 campaign", again);
	}

	[Fact]
	public void TheLookTaskWaitsForTheLookStickNotTheThrottleOrTheStick() {
		string output = Run(HostRun.NewFolder(), "axis Throttle -1", "axis Pitch 0.5", "wait 1", "axis Throttle 0", "axis Pitch 0", "wait 2", "screen",
			"axis LookHorizontal 0.5", "wait 0.2", "axis LookHorizontal 0", "wait 1.5", "screen");
		string[] screens = output.Split("MISSION: task 0 completed! : look");
		Assert.Equal(2, screens.Length);
		Assert.Contains("MissionDirector/look/Prompt/tutorial_look: Look around", screens[0]);
		Assert.Contains("MissionDirector/move/Prompt/tutorial_move: Steer", screens[1]);
		Assert.DoesNotContain("MissionDirector/look/Prompt", screens[1]);
		CampaignTests.NothingElseThrows(output);
	}
}
