/*
 * Releasing the left mouse button inside this object's GUITexture screen rectangle broadcasts
 * OnClicked, which needs a receiver, and then OnGUISubmit, which does not.
 */
using UnityEngine;

[RequireComponent (typeof(GUIControl))]
public class GUITextureButton : MonoBehaviour {

	// Update is called once per frame
	void Update () {
	  if(Input.GetMouseButtonUp(0)){
	    if(GetComponent<GUITexture>().GetScreenRect().Contains(Input.mousePosition)){	     
	      Debug.Log("Clicked "+gameObject.name);
	      gameObject.BroadcastMessage("OnClicked");
	      gameObject.BroadcastMessage("OnGUISubmit", SendMessageOptions.DontRequireReceiver);
	    }
	  }
	}
}
