// Stand-in for UnityEngine.UI: graphics that hold text, sprites and colors; Button, Toggle and Slider fire their events; nothing is drawn.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	public abstract class Graphic : UIBehaviour {
		public virtual Color color { get; set; } = Color.white;
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic {
		public virtual string text { get; set; } = "";
		public Font font { get; set; }
	}

	public class Image : MaskableGraphic {
		public Sprite sprite { get; set; }
	}

	public class Selectable : UIBehaviour {
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable {
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

		/// <summary>A menu's submit on the selected button presses it, as a click does.</summary>
		void OnGUISubmit() { if (interactable) onClick.Invoke(); }
	}

	/// <summary>Setting isOn to a new value fires onValueChanged.</summary>
	public class Toggle : Selectable {
		public class ToggleEvent : UnityEvent<bool> { }

		bool m_IsOn;
		public ToggleEvent onValueChanged = new ToggleEvent();

		public bool isOn {
			get { return m_IsOn; }
			set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
		}

		/// <summary>A menu's submit on the selected toggle flips it, as a click does.</summary>
		void OnGUISubmit() { if (interactable) isOn = !isOn; }
	}

	/// <summary>value is kept within 0..1 (the default range); a change fires onValueChanged.</summary>
	public class Slider : Selectable {
		public class SliderEvent : UnityEvent<float> { }

		float m_Value;
		public SliderEvent onValueChanged = new SliderEvent();

		public float value {
			get { return m_Value; }
			set {
				float v = Mathf.Clamp01(value);
				if (v == m_Value) return;
				m_Value = v;
				onValueChanged.Invoke(v);
			}
		}
	}
}
