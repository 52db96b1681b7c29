// Stand-in for TextMesh Pro's text components: they hold their text; nothing is drawn.
using UnityEngine.UI;

namespace TMPro {
	public abstract class TMP_Text : MaskableGraphic {
		public virtual string text { get; set; } = "";
	}

	public class TextMeshProUGUI : TMP_Text { }
}
