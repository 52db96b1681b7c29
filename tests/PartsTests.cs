using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Xunit;

public class PartsTests {
	/// <summary>The gym (Ctrl+Alt+` on the title) builds its parts; its clock runs faster while the
	/// character's movement axis is held; its save button writes the character and the time of day,
	/// which the day-night clock takes up when the gym is entered again, also after a new start.</summary>
	[Fact]
	public void GymSavesTheCharacterAndItsClockGoesOn() {
		string dir = CampaignTests.Folder(1);
		string output = HostRun.Run(dir, "key LeftControl LeftAlt BackQuote", "wait 1", "scene", "screen",
			"axis Horizontal_1 1", "wait 5", "screen", "axis Horizontal_1 0", "wait 5", "screen",
			"click SaveButton", "wait 0.1", "mouse 0 -216", "click ExitButton", "wait 2", "scene",
			"key LeftControl LeftAlt BackQuote", "wait 0.1", "screen");
		string restart = HostRun.Run(dir, "key LeftControl LeftAlt BackQuote", "wait 0.1", "screen");

		Assert.Contains("scene 41 gym", output);
		Assert.Contains("CampaignMap: 16 islands, 4 x 4 turned 45 degrees", output);
		Assert.Contains("LoadHeightmap: 33 x 33 heights of noise", output);
		Assert.Contains("RMDTexture: 4096 points on a 64 x 64 texture", output);
		Assert.Contains("| 00:01:00", output);
		Assert.Contains("scene 2 title", output);
		TimeSpan[] clock = Clock(output), again = Clock(restart);
		Assert.InRange((clock[1] - clock[0]) / (clock[2] - clock[1]), 2.9, 3.1);
		Assert.InRange(clock[3] - clock[2], TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(15));
		Assert.InRange(again[0] - clock[2], TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(15));
		Assert.Contains("\"name\":\"gym\"", File.ReadAllText(Path.Combine(dir, "Save", "character_gym.json")));
		Assert.DoesNotContain("[Exception]", output + restart);
		Assert.DoesNotContain("has no receiver", output + restart);
	}

	/// <summary>The times of day the gym's clock showed, in order.</summary>
	static TimeSpan[] Clock(string output) {
		return Regex.Matches(output, @"DayNight/Clock: .*\| (\d\d:\d\d:\d\d)").Select(m => TimeSpan.Parse(m.Groups[1].Value)).ToArray();
	}

	/// <summary>A headquarters' label (GUIWorldToScreen) sits on the target's screen point while
	/// the target is in front of the camera, and is pinned to the screen's edge while it is behind.</summary>
	[Fact]
	public void TargetLabelIsPinnedToTheEdgeOnlyWhenBehind() {
		HostRun.Run(CampaignTests.Folder(1, 42), game => {
			Type labelType = game.GetType("GUIWorldToScreen");
			Assembly engine = labelType.BaseType.Assembly;
			object label = engine.GetType("UnityEngine.Object").GetMethod("FindObjectOfType", new[] { typeof(Type) }).Invoke(null, new object[] { labelType });
			object cam = Get(engine.GetType("UnityEngine.Camera").GetProperty("main").GetValue(null), "transform");
			object target = Get(Get(Get(label, "transform"), "parent"), "position");
			Set(cam, "position", Activator.CreateInstance(target.GetType(), X(target, "x"), X(target, "y") + 30f, X(target, "z") - 300f));
			MethodInfo euler = engine.GetType("UnityEngine.Quaternion").GetMethod("Euler", new[] { typeof(float), typeof(float), typeof(float) });
			foreach (float yaw in new[] { 0f, 180f }) {
				Set(cam, "rotation", euler.Invoke(null, new object[] { 0f, yaw, 0f }));
				labelType.GetMethod("LateUpdate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(label, null);
				object at = Get(Get(label, "transform"), "position");
				if (yaw == 0f) {
					Assert.InRange(X(at, "x"), 0.45f, 0.55f);
					Assert.InRange(X(at, "y"), 0.45f, 0.55f);
				} else {
					Assert.True(X(at, "x") == 1f || X(at, "y") == 1f, "behind: " + at);
				}
			}
		}, "key LeftControl LeftAlt Alpha1", "wait 1");
	}

	static object Get(object o, string name) { return o.GetType().GetProperty(name).GetValue(o); }

	static void Set(object o, string name, object value) { o.GetType().GetProperty(name).SetValue(o, value); }

	static float X(object v, string field) { return (float)v.GetType().GetField(field).GetValue(v); }
}
