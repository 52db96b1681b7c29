using UnityEngine;

/// <summary>
/// Names and text shown for a prefab (aircraft, item, enemy).
/// </summary>
public class Description : MonoBehaviour
{
	public string shortName;
	public string fullName;
	public string description;

	/// <summary>
	/// Short name followed by the full name, e.g. "F-1 Falcon".
	/// </summary>
	public string combinedName {
		get { return string.IsNullOrEmpty(fullName) ? shortName : shortName + " " + fullName; }
	}

	/// <summary>
	/// The first line of the description.
	/// </summary>
	public string shortDescription {
		get {
			if (string.IsNullOrEmpty(description)) {
				return string.Empty;
			}
			int end = description.IndexOf('\n');
			return end < 0 ? description : description.Substring(0, end);
		}
	}
}
