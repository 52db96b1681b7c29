/*
 * Translates its own object's text at Start from a set key; SetText can switch to another key
 * later.
 */
using UnityEngine;

[AddComponentMenu("Localization/Localizer")]
public class Localizer : MonoBehaviour
{
	public string key;

	void Start()
	{
        if (!string.IsNullOrEmpty(key))
        {
            SetText(key);
        }
	}

    public void SetText(string keyName)
    {
        Localization.TryTranslate(gameObject, keyName);
    }
}
