using System.Text.RegularExpressions;
using Xunit;

public class MusicTests {
	[Fact]
	public void GymCombatLayerRisesAndFallsAtTheTransitionPoints() {
		string dir = HostRun.NewFolder();
		string output = HostRun.Run(dir, "press UISubmit", "wait 1", "key LeftControl LeftAlt M", "wait 1", "scene",
			"click Transition NOW", "wait 10", "screen", "wait 6", "screen", "click Transition NOW", "wait 16", "screen");
		Assert.Contains("scene 40 gym_music", output);
		Assert.DoesNotContain("[Exception]", output);
		// The layers switch at the next transition point (15 s, then 30 s into the loop), cross-fading.
		// Each screen starts with "Music Gym!"; the log between two screens is what played meanwhile.
		string[] parts = Regex.Split(output, "gui: Music Gym!");
		Assert.DoesNotContain("audio: music plays skies_combat", parts[0]);
		Assert.Contains("gui: Current mode: Combat", parts[1]);
		Assert.Contains("audio: music plays skies_combat", parts[1]);
		Assert.Contains("audio: music stops skies_flight", parts[1]);
		Assert.Contains("audio: music plays skies_flight", parts[2]);
		Assert.Contains("audio: music stops skies_combat", parts[2]);
		Assert.Contains("gui: Current mode: Flight", parts[3]);
	}

	[Fact]
	public void PlaylistStartsItsNextTrackWhenAClipEnds() {
		string dir = HostRun.NewFolder();
		string output = HostRun.Run(dir, "press UISubmit", "wait 88", "scene", "wait 4");
		string[] parts = output.Split("scene 2 title");
		// The title's one 90 s track ends and the playlist starts it again, with no gap.
		Assert.Single(Regex.Matches(parts[0], "MUSIC: title"));
		Assert.Single(Regex.Matches(parts[1], "MUSIC: title"));
		Assert.DoesNotContain("audio: music stops", output);
	}
}
