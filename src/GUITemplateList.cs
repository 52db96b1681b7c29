using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A list of buttons built from rows of data. Each row is a copy of buttonPrefab under
/// buttonRoot, filled through its GUITemplate and stepped by buttonSpacing. A click on a row's
/// Button, or OnGUISubmit from a MenuController, sends OnButtonClicked(MenuButtonEvent) to
/// recipient, or else to this object and its parents.
/// </summary>
public class GUITemplateList : MonoBehaviour
{
	public GameObject buttonPrefab;
	public Transform buttonRoot;
	public Vector3 buttonSpacing = new Vector3(0f, -1f, 0f);
	public Transform recipient;

	readonly List<GameObject> buttons = new List<GameObject>();

	/// <summary>
	/// Replaces the buttons with one per row, in row order.
	/// </summary>
	public void OnUpdateGUI(List<Hashtable> rows)
	{
		Transform root = buttonRoot != null ? buttonRoot : transform;
		foreach (GameObject old in buttons) {
			old.transform.SetParent(null);
			Destroy(old);
		}
		buttons.Clear();
		for (int i = 0; i < rows.Count; i++) {
			GameObject b = Instantiate(buttonPrefab, root);
			b.name = buttonPrefab.name + "_" + i;
			b.transform.localPosition = buttonPrefab.transform.localPosition + buttonSpacing * i;
			b.SetActive(true);
			GUITemplate template = b.GetComponent<GUITemplate>();
			if (template == null) {
				template = b.AddComponent<GUITemplate>();
			}
			template.OnUpdateGUI(rows[i]);
			Row row = b.AddComponent<Row>();
			row.list = this;
			row.index = i;
			Button button = b.GetComponent<Button>();
			if (button == null) {
				button = b.AddComponent<Button>();
			}
			button.onClick = new Button.ButtonClickedEvent();
			button.onClick.AddListener(row.OnClick);
			buttons.Add(b);
		}
	}

	public GameObject GetButtonAt(int index)
	{
		return buttons[index];
	}

	void Click(int index)
	{
		MenuButtonEvent e = new MenuButtonEvent(name, index);
		e.menu = transform;
		if (recipient != null) {
			recipient.SendMessage("OnButtonClicked", e);
		} else {
			SendMessageUpwards("OnButtonClicked", e);
		}
	}

	/// <summary>
	/// The click receiver on each button; a menu's submit (OnGUISubmit) reaches it through the Button.
	/// </summary>
	class Row : MonoBehaviour
	{
		public GUITemplateList list;
		public int index;

		public void OnClick()
		{
			list.Click(index);
		}
	}
}
