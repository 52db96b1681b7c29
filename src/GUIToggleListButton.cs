/*
 * Steps a GUITexture through its textures on each click, wrapping back to the first. When a
 * recipient is set, it is sent the message with the argument at the same index.
 */
using UnityEngine;

public class GUIToggleListButton : MonoBehaviour {

	public int currentTexture;
	public Texture2D[] textures;
	public Transform recipient;
	public string message;
	public string[] arguments;

	void Start () {
		GetComponent<GUITexture>().texture = textures[currentTexture];
	}

	public void OnClicked () {
		currentTexture++;
		// With 3 textures, index 2 steps to 3 and wraps back to 0.
		if(currentTexture >= textures.Length)
			currentTexture = 0;		
		GetComponent<GUITexture>().texture = textures[currentTexture];
		
		if(recipient != null)
			recipient.gameObject.SendMessage(message, arguments[currentTexture]);
	}
}
