using UnityEngine;
using System.Collections.Generic;

public class Mission_destroy : TutorialMissionScript 
{

	/// <summary>
	/// Destroyed entries are dropped in Update, so the task completes once every command center
	/// found at its start is gone.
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
		ccDestroyables.RemoveAll(d => d == null);
		if (ccDestroyables.Count == 0)
		{
			OnTaskCompleted();
		}
	}
}
