using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A data-bound GUI block. A binding is the descendant named after its key ("Title", "Kills",
/// "bar_hitpoints"...); its text lives in the TextMesh, Text or TMP_Text on it or below it.
/// Nested templates keep their own bindings.
/// </summary>
public class GUITemplate : MonoBehaviour
{
	/// <summary>
	/// Writes each value to the binding of its key; keys without a binding are skipped.
	/// </summary>
	public void OnUpdateGUI(Hashtable data)
	{
		foreach (DictionaryEntry entry in data) {
			OnUpdateGUI(entry.Key.ToString(), entry.Value == null ? string.Empty : entry.Value.ToString());
		}
	}

	public void OnUpdateGUI(string key, string value)
	{
		Component target = GetBindingTarget(key);
		if (target is TextMesh) {
			((TextMesh)target).text = value;
		} else if (target is Text) {
			((Text)target).text = value;
		} else if (target is TMP_Text) {
			((TMP_Text)target).text = value;
		}
	}

	/// <summary>
	/// The transform of the binding, or null.
	/// </summary>
	public Component GetBinding(string name)
	{
		return Find(transform, name);
	}

	/// <summary>
	/// The text component of the binding, or null.
	/// </summary>
	public Component GetBindingTarget(string name)
	{
		Transform binding = Find(transform, name);
		if (binding == null) {
			return null;
		}
		Component c = binding.GetComponentInChildren<TextMesh>(true);
		if (c == null) {
			c = binding.GetComponentInChildren<Text>(true);
		}
		if (c == null) {
			c = binding.GetComponentInChildren<TMP_Text>(true);
		}
		return c;
	}

	Transform Find(Transform parent, string name)
	{
		foreach (Transform child in parent) {
			if (child.name == name) {
				return child;
			}
		}
		foreach (Transform child in parent) {
			if (child.GetComponent<GUITemplate>() == null) {
				Transform found = Find(child, name);
				if (found != null) {
					return found;
				}
			}
		}
		return null;
	}
}
