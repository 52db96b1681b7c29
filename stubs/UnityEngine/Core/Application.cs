// Application, Screen, Cursor: the player's state. Scene loads are queued to the end of the frame
// and carried out by Engine; Quit only sets Engine.QuitRequested.
using System;
using System.IO;

namespace UnityEngine {
	public enum RuntimePlatform { OSXPlayer = 1, LinuxPlayer = 13 }

	public static class Application {
		internal static string dataPathValue;
		internal static int loadedLevelValue = -1;
		internal static string loadedLevelNameValue = "";

		// ---- scenes ----
		public static void LoadLevel(int index) { Engine.QueueLoad(index, null, false); }
		public static void LoadLevel(string name) { Engine.QueueLoad(-1, name, false); }
		public static AsyncOperation LoadLevelAsync(int index) { return Engine.QueueLoad(index, null, true); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.QueueLoad(-1, levelName, true); }
		public static int loadedLevel { get { return loadedLevelValue; } }
		public static string loadedLevelName { get { return loadedLevelNameValue; } }

		// ---- folders ----
		/// <summary>&lt;current dir&gt;/Data unless the host set Engine.DataPath.</summary>
		public static string dataPath {
			get { return dataPathValue ?? Path.Combine(Directory.GetCurrentDirectory(), "Data").Replace('\\', '/'); }
		}

		// ---- player ----
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// The platform is always LinuxPlayer here, whatever the host runs on; Unity reports the
		/// platform the player actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static int targetFrameRate { get; set; } = -1;

		public static void Quit() { Engine.QuitRequested = true; }

		/// <summary>Writes a blank 1280×720 PNG (nothing is rendered).</summary>
		public static void CaptureScreenshot(string filename) { CaptureScreenshot(filename, 1); }
		/// <summary>
		/// superSize is ignored here; in Unity it multiplies the resolution of the shot by that
		/// factor.
		/// </summary>
		public static void CaptureScreenshot(string filename, int superSize) {
			if (string.IsNullOrEmpty(filename)) return;
			try {
				string dir = Path.GetDirectoryName(Path.GetFullPath(filename));
				if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
				int w = Screen.width, h = Screen.height;
				byte[] pixels = new byte[w * h * 4];
				for (int i = 3; i < pixels.Length; i += 4) pixels[i] = 255;
				using (FileStream fs = File.Create(filename)) {
					new StbImageWriteSharp.ImageWriter().WritePng(pixels, w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, fs);
				}
			} catch (Exception e) {
				Debug.LogError("Failed to store screen shot (" + filename + "): " + e.Message);
			}
		}
	}

	public struct Resolution {
		public int width { get; set; }
		public int height { get; set; }
	}

	public static class Screen {
		static int w = 1280, h = 720;
		static bool full = true;

		public static int width { get { return w; } }
		public static int height { get { return h; } }
		public static bool fullScreen { get { return full; } set { full = value; } }
		public static Resolution[] resolutions {
			get {
				// This is a fixed list of four modes; Unity lists the modes the monitor supports.
				return new[] {
					new Resolution { width = 800, height = 600 },
					new Resolution { width = 1024, height = 768 },
					new Resolution { width = 1280, height = 720 },
					new Resolution { width = 1920, height = 1080 },
				};
			}
		}
		public static void SetResolution(int width, int height, bool fullscreen) { SetResolution(width, height, fullscreen, 0); }
		/// <summary>
		/// The new size takes effect at once here and the refresh rate is ignored; in Unity the
		/// switch happens when the current frame ends.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) {
			if (width > 0) w = width;
			if (height > 0) h = height;
			full = fullscreen;
		}
		[Obsolete("use Cursor.lockState")] public static bool lockCursor {
			get { return Cursor.lockState == CursorLockMode.Locked; }
			set { Cursor.lockState = value ? CursorLockMode.Locked : CursorLockMode.None; }
		}
	}

	public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }

	public static class Cursor {
		public static CursorLockMode lockState { get; set; }
		public static bool visible { get; set; } = true;
	}

}
