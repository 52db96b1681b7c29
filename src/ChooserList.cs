/*
 * Keeps one Chooser in a vertical list enabled at a time and slides this object as the focus
 * moves. The player's up and down actions step chooserIndex, which is clamped at both ends.
 * SelectChoice disables every enabled chooser with an OnDeactivate message, then enables the
 * chosen one with OnActivate and moves the highlight onto it.
 */
using UnityEngine;

public class ChooserList : MonoBehaviour
{
	public Transform chooserHighlight;

	public Chooser[] choosers;
	public int chooserIndex = 0;
	
	
	private Vector3 originalPosition;
	private Vector3 lastDestination;
	
	private bool enableMove = true;
	
	protected int playerNumber;
	
	public int workshopIndex = 5;
	
	private void Awake()
	{
		playerNumber = HackMenuPlayer.GetPlayerNumber(transform);
	}
	
	void Start()
	{
		originalPosition = transform.position;
		lastDestination = originalPosition;
		
		// Needs chooserIndex to name a valid element.
		choosers[chooserIndex].enabled = true;
	}
	
	void Update()
	{
		MenuAction action = ControlInput.GetMenuAction(playerNumber);
		if (action == MenuAction.Up)
		{
			NextChooser(-1);
		}
		if (action == MenuAction.Down)
		{
			NextChooser(1);
		}
		
	}
	
	void NextChooser(int direction)
	{
		int prevIndex = chooserIndex;
		chooserIndex+=direction;
		if (chooserIndex < 0)
		{
			chooserIndex = 0;	
		}else if (chooserIndex > choosers.Length-1)
		{
			chooserIndex = choosers.Length-1;	
		}
		
		// Leaving or returning to row 0 shifts the object by 2 units, and so does crossing
		// workshopIndex. Each shift builds on lastDestination, so stepping from row 0 to row 5
		// moves up 2 at the first step and 2 more on reaching row 5.
		if (prevIndex == 0 && chooserIndex != 0)
		{
			MoveCamera(lastDestination, 1.0f);
		}
		else if (prevIndex != 0 && chooserIndex == 0)
		{
			MoveCamera(lastDestination, -1.0f);
		}
		
		if (prevIndex < workshopIndex && chooserIndex == workshopIndex)
		{
			MoveCamera(lastDestination, 1.0f);
		}else if (prevIndex >= workshopIndex && chooserIndex < workshopIndex)
		{
			MoveCamera(lastDestination, -1.0f);
		}

		SelectChoice(chooserIndex);
	}
	

	void EnableLoadout(bool e)
	{
		for (int i=1; i < choosers.Length; ++i)
		{
		}
		
		Vector3 newPos = originalPosition;
		if (e)
		{
			newPos += Vector3.up*2.0f;
		}
		iTween.MoveTo(gameObject, newPos, 0.5f);
	}
	
	void MoveCamera(Vector3 lastDestination, float direction)
	{
		Vector3 newPos = lastDestination;
		newPos += Vector3.up*2.0f*direction;
		
		this.lastDestination = newPos;
		
		iTween.MoveTo(gameObject, newPos, 0.5f);
	}
	
	void SelectChoice(int index)
	{
		for (int i = 0; i < choosers.Length; ++i)
		{
			if (choosers[i].enabled)
			{
				choosers[i].SendMessage("OnDeactivate");
				choosers[i].enabled = false;
			}

			if (i == index)
			{
				choosers[i].enabled = true;
				choosers[i].SendMessage("OnActivate");

				chooserHighlight.position = choosers[i].transform.position;
			}
		}
	}
}
