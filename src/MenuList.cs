/*
 * A vertical list of one player's choosers, scrolled by tweening this object. NextChooser steps up
 * or down past inactive entries and moves the list two units for each index crossed. It then
 * focuses the new chooser through SelectChoice. lastDestination adds up these moves from the Awake
 * position, so stopping an unfinished tween does not lose the intended end point.
 */
using UnityEngine;

public class MenuList : MonoBehaviour {
  public Transform chooserHighlight;
  public Transform[] choosers;
  public int chooserIndex;
  private bool enableMove = true;
  
  private int playerNumber;
  
  public AudioClip moveSound;

  private Vector3 originalPosition;
  private Vector3 lastDestination;
  
  void Awake() {
	  playerNumber = HackMenuPlayer.GetPlayerNumber(transform);
    originalPosition = transform.position;
		lastDestination = originalPosition;
  }

  void Start () {
  }

	public void OnGUIFocus() {
	  choosers[chooserIndex].SendMessage("OnGUIFocus");
	}

  public void DisableEmptyChoosers() {
		// Disable empty lists
		foreach(Transform list in  choosers) {
	    Chooser c = list.GetComponent<Chooser>();
	    // Only Chooser entries with no choice prefabs are hidden; other entries stay active.
	    if(c!=null && c.choicePrefabs.Count == 0) {
	      list.gameObject.SetActive(false);
	    }
		}	  
	}

	public void NextChooser(int direction) {
		// From index 1 going +1 with index 2 inactive, next becomes 3. Stepping past either end
		// returns with nothing changed.
		int next = chooserIndex+direction;
	  // Entries that DisableEmptyChoosers turned off are stepped over.
	  while(next >= 0 && next < choosers.Length && !choosers[next].gameObject.activeSelf)
	    next += direction;
	  if(next < 0 || next >= choosers.Length)
	    return;
	    
	  int oldIndex = chooserIndex;
		chooserIndex = next;
		
		// Pan camera up?
		// One row per index, counting the rows stepped over.
		if(chooserIndex > oldIndex) {
		  // The difference is signed, so a jump of two indices moves the list 4 units, up or down.
		  MoveCamera(chooserIndex - oldIndex);
		} else if(chooserIndex < oldIndex) {
		  MoveCamera(chooserIndex - oldIndex);
		}
	
	  SelectChoice(chooserIndex);
	}
	
	/*
		Open the loadout menu
	*/
	private void EnableLoadout(bool e) {
		// Works from originalPosition, independent of the offset that MoveCamera builds up.
		Vector3 destination = originalPosition;
		if(e) 
	    destination += Vector3.up*2; // Move down out of screen	  
	  iTween.MoveTo(gameObject, destination, 0.5f);
	  
	}

  // Move the menu camera up //
  private void MoveCamera(float direction) {

    Vector3 destination = lastDestination;
	  destination += Vector3.up*2*direction; 	
	  lastDestination = destination;
	  
    // Stops any running tween first so a quick second move starts from the current position
    // instead of competing with the first.
    iTween.Stop(gameObject);
	  iTween.MoveTo(gameObject, destination, 0.5f);
	  this.GetComponent<AudioSource>().PlayOneShot(moveSound);
	}
	
	/*
		Focus on the selected chooser
	*/
	private void SelectChoice(int index) {
	  for(int i = 0; i < choosers.Length; i ++) {
	    // Every chooser, the chosen one included, loses focus before the chosen one regains it.
	    // The highlight moves only onto Chooser entries.
	    choosers[i].SendMessage("OnGUILoseFocus");
	    
	    if(i == index) {
	      choosers[i].SendMessage("OnGUIFocus");
	      if(choosers[i].GetComponent<Chooser>() != null && chooserHighlight != null) {
	        chooserHighlight.position = choosers[i].position;
		    }
		  }
		}
	}
}
