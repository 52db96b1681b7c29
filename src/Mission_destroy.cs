using UnityEngine;
using System.Collections.Generic;

public class Mission_destroy : TutorialMissionScript 
{

	/// <summary>
	/// Entries are never removed, so Update completes only when no command centers with a
	/// Destroyable were found.
	/// </summary>
	private List<Destroyable> ccDestroyables = new List<Destroyable>();

	protected override void OnTaskBegin()
	{
		base.OnTaskBegin();

		CommandCenter[] ccs = FindObjectsOfType<CommandCenter>();

		foreach (CommandCenter cc in ccs)
		{
			Destroyable d = cc.GetComponent<Destroyable>();

			if (d != null)
			{
				ccDestroyables.Add(d);
			} else {
				Debug.LogError("Tried to add mission objective that doesn't have a destroyable: " + cc.name);
			}
		}
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		// With any entry in the list, this check stays false.
		if (ccDestroyables.Count == 0)
		{
			OnTaskCompleted();
		}
	}
}
