using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class MusicTests {
	[Fact]
	public void CombatLayerRisesWhileEnemiesAreDetectedAndFallsAfterTheCooldown() {
		// Island 1 launches the player north from the carrier at once, in God Mode from the cheat
		// menu, left open: it shows the music state. Out of radar range the danger met beside the
		// carrier has ended; a half turn brings him back over the island, where its fighters are
		// detected, and on south, out of range again. Each `scene` marks a stage.
		string output = HostRun.Run(CampaignTests.Folder(1, 42), "key LeftControl LeftAlt Alpha1", "key F10", "click God Mode", "wait 60", "screen", "scene",
			"axis Yaw 1", "wait 6", "axis Yaw 0", "wait 15", "screen", "scene", "wait 18", "scene", "screen");
		string[] stages = output.Split("scene 4 island_1_blue");
		Assert.Equal(4, stages.Length);
		Assert.Contains("audio: music plays skies_flight", stages[0]);
		Assert.Contains("gui: music: chill", stages[0]);
		// Back in range: Director's danger brings the combat layer in at the track's next switch point.
		Assert.Contains("audio: music plays skies_combat", stages[1]);
		Assert.Contains("audio: music stops skies_flight", stages[1]);
		Assert.Contains("gui: music: DANGER", stages[1]);
		// Out of range: after the cooldown the flight layer takes over again.
		Assert.Contains("audio: music plays skies_flight", stages[2]);
		Assert.Contains("audio: music stops skies_combat", stages[2]);
		Assert.Contains("gui: music: chill", stages[3]);
		CampaignTests.NothingElseThrows(output);
	}

	[Fact]
	public void PlaylistStartsItsNextTrackWhenAClipEndsUnlessMusicIsOff() {
		// The hangar plays the menu music until the launch; the island then plays the game playlist.
		// God Mode (the cheat menu) keeps the island's enemies (issue 13) from ending the flight.
		string output = HostRun.Run(CampaignTests.Folder(1, 42), FlightTests.launch.Concat(new[] { "key F10", "click God Mode", "key F10", "scene", "wait 80", "scene", "wait 15" }).ToArray());
		string[] stages = output.Split("scene 3 campaign");
		Assert.Contains("audio: music plays menu", stages[0]);
		Assert.Contains("audio: music stops menu", stages[0]);
		Assert.Contains("MUSIC: flight_1", stages[0]);
		Assert.DoesNotContain("MUSIC: flight_2", stages[1]);
		// The 90 s track ends and the next one starts, with no gap.
		Assert.Contains("MUSIC: flight_2", stages[2]);
		Assert.Contains("audio: music stops flight_1", stages[2]);
		Assert.Contains("audio: music plays flight_2", stages[2]);

		// On the title, with the music turned off in the options, the track stops and its end
		// starts nothing; a menu move still sounds.
		string off = HostRun.Run(HostRun.NewFolder(), "press UISubmit", "wait 1", "press UISubmit", "wait 1", "axis UIVertical -1", "axis UIVertical 0",
			"click Options", "wait 1", "drag music_volume 0", "wait 95");
		Assert.Contains("audio: GUIAudio Move", off);
		Assert.Contains("AudioMixer: MusicVolume = -80", off);
		Assert.Contains("audio: music stops title", off);
		Assert.Single(Regex.Matches(off, "MUSIC: title"));
	}

	[Fact]
	public void GymButtonsSwitchTheTrackAndItsLayers() {
		string output = HostRun.Run(HostRun.NewFolder(), "press UISubmit", "wait 1", "key LeftControl LeftAlt M", "wait 1", "scene",
			"click Transition NOW", "wait 10", "screen", "wait 6", "screen", "click Transition NOW", "wait 16", "screen", "click storm", "wait 1", "screen");
		Assert.Contains("scene 40 gym_music", output);
		Assert.DoesNotContain("[Exception]", output);
		// Each screen starts with "Music Gym!"; the log between two screens is what played meanwhile.
		// The layers cross-fade at the next switch point (15 s, then 30 s into the loop).
		string[] parts = Regex.Split(output, "gui: Music Gym!");
		Assert.DoesNotContain("audio: music plays skies_combat", parts[0]);
		Assert.Contains("gui: Current mode: Combat", parts[1]);
		Assert.Contains("audio: music plays skies_combat", parts[1]);
		Assert.Contains("audio: music stops skies_flight", parts[1]);
		Assert.Contains("audio: music plays skies_flight", parts[2]);
		Assert.Contains("audio: music stops skies_combat", parts[2]);
		Assert.Contains("gui: Current mode: Flight", parts[3]);
		Assert.Contains("audio: music stops skies_flight", parts[3]);
		Assert.Contains("audio: music plays storm_flight", parts[3]);
		Assert.Contains("gui: storm", parts[4]);
	}
}
