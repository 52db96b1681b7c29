using System;
using System.Collections.Generic;
using System.Reflection;
using Xunit;

public class ModPreviewerTests {
	/// <summary>From the title to the previewer: J held for a second, then a second aircraft copied
	/// into the pack and R, then three moves to the right (the two built-in aircraft, Box, Crate).</summary>
	static IEnumerable<string> Preview(string dir) {
		yield return "scene mod_previewer";
		yield return "wait 1";
		yield return "screen";
		yield return "hold J";
		yield return "wait 1";
		yield return "release J";
		ModTests.WriteAircraft(dir, "Mod/Pack/", "CR", "Crate");
		yield return "key R";
		yield return "wait 0.5";
		foreach (string move in ModTests.Right(3)) yield return move;
		yield return "screen";
	}

	[Fact]
	public void PreviewerListsTheAircraftTurnsTheModelAndReloadsAnAddedMod() {
		string dir = HostRun.NewFolder();
		ModTests.Write(dir, "Save/GameOptions.sav", "{\"language\":\"en\"}");
		ModTests.WriteAircraft(dir, "Mod/Pack/", "BX", "Box");
		float[] turn = null;
		string log = HostRun.Run(dir, game => {
			Type previewer = game.GetType("ModPreviewerControls");
			object controls = previewer.BaseType.Assembly.GetType("UnityEngine.Object").GetMethod("FindObjectOfType", new[] { typeof(Type) }).Invoke(null, new object[] { previewer });
			object model = previewer.GetField("aeroGraphics").GetValue(controls);
			object euler = model.GetType().GetProperty("eulerAngles").GetValue(model);
			turn = new[] { (float)euler.GetType().GetField("x").GetValue(euler), (float)euler.GetType().GetField("y").GetValue(euler), (float)euler.GetType().GetField("z").GetValue(euler) };
		}, 0, Preview(dir));
		int reload = log.IndexOf("Modded aeros loaded");
		Assert.True(reload > 0, log);
		Assert.Contains("ModPreviewer/Panel/Name: F-1 Falcon", log.Substring(0, reload));
		Assert.Contains("Successfully loaded aero: Crate", log);
		Assert.Contains("ModPreviewer/Panel/Name: CR Crate", log.Substring(reload));
		Assert.DoesNotContain("[Exception]", log);
		// J held for the 61 frames from hold to release at 90° a second: about a quarter turn about y.
		Assert.Equal(0f, turn[0], 1);
		Assert.InRange(turn[1], 88f, 94f);
		Assert.Equal(0f, turn[2], 1);
	}
}
