// Stand-in for UnityEngine.TextMesh, Font, GUIText, GUITexture, Canvas and CanvasGroup: text and values held for the host's screen listing; nothing is drawn.
namespace UnityEngine {
	public class Font : Object {
		public Font(string name) { this.name = name; }
	}

	public class TextMesh : Component {
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public Font font { get; set; }
	}

	public class GUIElement : Behaviour { }

	public class GUIText : GUIElement {
		public string text { get; set; } = "";
	}

	public class GUITexture : GUIElement {
		public Texture texture { get; set; }
		public Rect pixelInset { get; set; }

		/// <summary>The screen rectangle: the viewport position and scale of the transform, plus the pixel inset.</summary>
		public Rect GetScreenRect() {
			Vector3 p = transform.position, s = transform.localScale;
			float w = s.x * Screen.width, h = s.y * Screen.height;
			Rect i = pixelInset;
			return new Rect(p.x * Screen.width - w * 0.5f + i.x, p.y * Screen.height - h * 0.5f + i.y, w + i.width, h + i.height);
		}
	}

	public class Canvas : Behaviour {
		public Camera worldCamera { get; set; }
	}

	public class CanvasGroup : Component {
		public float alpha { get; set; } = 1f;
	}
}
