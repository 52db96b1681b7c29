// Stand-in for Rewired.UI.ControlMapper.ControlMapper: the remapping window, shown between Open and Close.
using UnityEngine;

namespace Rewired.UI.ControlMapper {
	public class ControlMapper : MonoBehaviour {
		/// <summary>The window root, active only while open.</summary>
		public GameObject canvas;

		public void Open() {
			if (canvas != null) canvas.SetActive(true);
		}

		public void Close(bool save) {
			if (canvas != null) canvas.SetActive(false);
		}
	}
}
