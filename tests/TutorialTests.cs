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
