/*
 * Runs the host in fresh folders with scripted input and checks its printed screen listings, its
 * log and the save files it writes. The first test covers a first start: the language menu, a
 * French choice saved to GameOptions.sav, the title in French, and a second start that skips the
 * menu. The other tests choose a language by menu axis input, and fall back to the language menu
 * when the options file is unreadable JSON.
 */
using System.IO;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BootTests {
	[Fact]
	public void FirstStartChoosesLanguageThenTitleMenuOpens() {
		string dir = HostRun.NewFolder();
		// Clicking Français picks the language; the scene line then shows the title has loaded,
		// and the final screen shows its French listing.
		string first = HostRun.Run(dir, "screen", "click Français", "wait 1", "scene", "press UISubmit", "wait 1", "screen");
		Assert.Contains("LanguageMenu/Controls/LanguageButton_0/Text: English", first);
		Assert.Contains("LanguageMenu/Controls/LanguageButton_1/Text: Français", first);
		Assert.Contains("scene 2 title", first);
		Assert.Contains("Title/GamepadInfo: No gamepad detected", first);
		Assert.Contains("Title/MainMenu/Controls/title_campaign: Campagne", first);
		Assert.DoesNotContain("[Exception]", first);
		// The loading canvas answers GameLevel's Close on every load.
		Assert.Contains("Loading screen: closed", first);
		Assert.DoesNotContain("has no receiver", first);
		// InitGame runs once per start.
		Assert.Single(Regex.Matches(first, "GameSettings initialized"));
		// The profile file exists after one run, although no command edits a profile.
		Assert.True(File.Exists(Path.Combine(dir, "Save", "PlayerProfile.sav")));
		using (JsonDocument options = JsonDocument.Parse(File.ReadAllText(Path.Combine(dir, "Save", "GameOptions.sav")))) {
			Assert.Equal("fr", options.RootElement.GetProperty("language").GetString());
		}

		// A second start passes straight to the title, in French where the table has the string.
		string second = HostRun.Run(dir, "scene", "key Space", "wait 1", "screen");
		Assert.Contains("scene 2 title", second);
		Assert.DoesNotContain("LanguageButton", second);
		Assert.Contains("title_campaign: Campagne", second);
		// This key has no French entry, so it stays in English beside the translated campaign
		// entry.
		Assert.Contains("title_custom_mission: Custom Mission", second);
	}
}

public class LanguageMenuTests {
	[Fact]
	public void MenuInputMovesToALanguageAndSubmitsIt() {
		string dir = HostRun.NewFolder();
		// Pushing the vertical axis down and releasing it moves the selection from button 0
		// (English) to button 1, which the submit then chooses; the saved language proves it was
		// French.
		string output = HostRun.Run(dir, "axis UIVertical -1", "axis UIVertical 0", "press UISubmit", "wait 1", "scene");
		Assert.Contains("scene 2 title", output);
		Assert.Contains("\"language\":\"fr\"", File.ReadAllText(Path.Combine(dir, "Save", "GameOptions.sav")));
	}

	[Fact]
	public void CorruptOptionsFileFallsBackToDefaultsAndAsksForTheLanguage() {
		string dir = HostRun.NewFolder();
		Directory.CreateDirectory(Path.Combine(dir, "Save"));
		// Unparseable JSON: the host should log the fallback message and show the language menu,
		// not throw.
		File.WriteAllText(Path.Combine(dir, "Save", "GameOptions.sav"), "{ not json");
		string output = HostRun.Run(dir, "scene", "screen");
		Assert.Contains("GameOptions.sav either can't be found or is corrupt", output);
		Assert.Contains("scene 1 language", output);
		Assert.Contains("LanguageButton_0/Text: English", output);
		Assert.DoesNotContain("[Exception]", output);
	}
}
