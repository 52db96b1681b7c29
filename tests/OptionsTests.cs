/*
 * Drives the game through HostRun with scripted menu input to test the options screen. One run
 * toggles both inversions, lowers the music volume and switches the language, then checks the log
 * and the saved GameOptions.sav. A second run in the same folder checks that the menu shows those
 * values again, also after a language change is cancelled. A last run checks that Chinese shows
 * English text for missing keys in the fallback font.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;

public class OptionsTests {
	static IEnumerable<string> Repeat(int times, params string[] commands) {
		// Enumerable.Repeat yields the same array the given number of times and SelectMany
		// flattens them, so Repeat(2, Down) gives push, release, push, release.
		return Enumerable.Repeat(commands, times).SelectMany(c => c);
	}

	/// <summary>
	/// One menu step is the axis pushed to a side and then returned to 0.
	/// </summary>
	static readonly string[] Down = { "axis UIVertical -1", "axis UIVertical 0" };
	static readonly string[] Left = { "axis UIHorizontal -1", "axis UIHorizontal 0" };
	static readonly string[] Right = { "axis UIHorizontal 1", "axis UIHorizontal 0" };

	/// <summary>From the title logo: the main menu, down to Options, open it.</summary>
	static IEnumerable<string> OpenOptions() {
		return new[] { "press UISubmit", "wait 1" }.Concat(Repeat(4, Down)).Concat(new[] { "press UISubmit", "wait 1" });
	}

	[Fact]
	public void TogglesVolumeAndLanguageAreSavedAppliedAndShownAgain() {
		string dir = HostRun.NewFolder();
		List<string> commands = new List<string> { "press UISubmit", "wait 1" }; // English, to the title
		commands.AddRange(OpenOptions());
		commands.Add("press UISubmit"); // invert_x
		commands.AddRange(Down);
		commands.Add("press UISubmit"); // invert_y
		// Sixteen steps down from invert_y reach music_volume; the single Left after them lowers
		// it, which the save records as 0.7 and the mixer as -6.
		commands.AddRange(Repeat(16, Down)); // music_volume
		commands.AddRange(Left);
		commands.AddRange(Repeat(3, Down)); // language
		commands.Add("press UISubmit");
		commands.AddRange(Right);
		// Submit confirms the new language and cancel leaves the options; the scene dump and the
		// screen after the next submit show the title in French.
		commands.AddRange(new[] { "press UISubmit", "press UICancel", "wait 1", "scene", "press UISubmit", "wait 1", "screen" });
		string first = HostRun.Run(dir, commands.ToArray());
		Assert.Contains("AudioMixer: MusicVolume = -6", first);
		Assert.Contains("scene 2 title", first);
		Assert.Contains("Title/MainMenu/Controls/title_campaign: Campagne", first);
		Assert.Contains("Title/MainMenu/Controls/title_coop: Co-op", first);
		Assert.DoesNotContain("(font:", first);
		Assert.DoesNotContain("[Exception]", first);
		using (JsonDocument options = JsonDocument.Parse(File.ReadAllText(Path.Combine(dir, "Save", "GameOptions.sav")))) {
			Assert.True(options.RootElement.GetProperty("invertX").GetBoolean());
			Assert.True(options.RootElement.GetProperty("invertY").GetBoolean());
			// The last argument compares to three decimal places, which absorbs float rounding in
			// the saved volume.
			Assert.Equal(0.7, options.RootElement.GetProperty("musicVolume").GetDouble(), 3);
			Assert.Equal("fr", options.RootElement.GetProperty("language").GetString());
		}

		// Then the language changed and cancelled: the selector shows the kept value again.
		string second = HostRun.Run(dir, OpenOptions().Append("screen").Concat(Repeat(20, Down)).Append("press UISubmit").Concat(Right)
			.Concat(new[] { "press UICancel", "wait 0.2", "screen" }).ToArray());
		Assert.Contains("OptionsMenu/Controls/invert_x: invert_x [x]", second);
		Assert.Contains("OptionsMenu/Controls/invert_y: invert_y [x]", second);
		Assert.Contains("OptionsMenu/Controls/music_volume: music_volume [0.7]", second);
		Assert.Contains("OptionsMenu/Controls/language/Value: fr", second);
		// The text after the last invert_x dump is the final screen, taken after the cancel, so
		// the cancelled change to the language did not replace fr.
		Assert.Contains("OptionsMenu/Controls/language/Value: fr", second.Substring(second.LastIndexOf("OptionsMenu/Controls/invert_x")));
	}

	[Fact]
	public void MissingKeysShowEnglishAndChineseTakesTheFallbackFont() {
		string output = HostRun.Run(HostRun.NewFolder(), "click 中文", "wait 1", "press UISubmit", "wait 1", "screen");
		Assert.Contains("Title/MainMenu/Controls/title_campaign: Campaign (font: fallback)", output);
		Assert.Contains("Title/MainMenu/Controls/title_quit: Quit (font: fallback)", output);
	}
}
