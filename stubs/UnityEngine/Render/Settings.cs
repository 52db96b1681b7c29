// Stand-in for UnityEngine.Light (color, intensity), RenderSettings, QualitySettings and Gizmos: stored values only (Gizmos draw nothing: there is no editor).
namespace UnityEngine {
	public class Light : Behaviour {
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
	}

	public static class RenderSettings {
		public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static Material skybox;
	}

	public static class QualitySettings {
		static int level = 5;

		public static readonly string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		public static int vSyncCount = 1;

		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { level = Mathf.Clamp(index, 0, names.Length - 1); }
	}

	public static class Gizmos {
		public static Color color = Color.white;
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}
}
