/*
 * Maps an aero name to a mod aero's name and saves the mapping as JSON. GetPrefab returns the
 * matching prefab from GameSettings.Instance.modAeros, or null if there is no mapping or no match.
 */
using System.Collections.Generic;
using SerializedData;
using UnityEngine;

public class ReplacementSettings : BaseData
{
	private const string defaultFilename = "ReplacementSettings.cfg.json";

	public ReplacementSettings() { }

	public bool Save()
	{
		return SaveToFile(defaultFilename);
	}

	public static T Load<T>()
	{
		return LoadFromFile<T>(defaultFilename);
	}

	public GameObject GetPrefab(string aeroName) {
		if (aeros.ContainsKey(aeroName)) {
			string moddedName = aeros[aeroName];
			return GameSettings.Instance.modAeros.Find(x => x.name == moddedName);
		}
		return null;
	}

	public Dictionary<string, string> aeros = new Dictionary<string, string>();

}
