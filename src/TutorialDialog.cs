using UnityEngine;
using System.Collections;
using Rewired;

public class TutorialDialog : MonoBehaviour {
	public Transform dialogBox;
	public string text = "how do i shot web?";
	Vector3 originalPos;

    Player player = null;

	void Start () {
        player = ReInput.players.GetPlayer(0);
		StartCoroutine(TweenIn(dialogBox));
	}
	
	/// <summary>
	/// Each UISubmit press starts another slide-out. Destroy(this) removes only this component and
	/// leaves the dialog box object in place, once the slide-out has hidden it.
	/// </summary>
	void Update () {
		if(player.GetButtonDown("UISubmit")) {
			StartCoroutine(TweenOut(dialogBox));
			Invoke ("OnFinished", 1.5f);
		}
	}

	void OnFinished() {
		Destroy(this);
	}

	IEnumerator TweenIn(Transform display) {
		// The start position is saved so that TweenOut can put the box back. MoveFrom slides it in
		// from 3 units to the left over 1 second.
		originalPos = display.position;
		display.gameObject.SetActive(true);
		iTween.MoveFrom(display.gameObject, display.position - (Vector3.right * 3), 1f);

		yield return null;
	}
	
	IEnumerator TweenOut(Transform display) {
		display.gameObject.SetActive(true);
		iTween.MoveTo(display.gameObject, display.position + (Vector3.right * 3), 1f);
		
		yield return new WaitForSeconds(1f);
		
		display.position = originalPos;
		display.gameObject.SetActive(false);
	}
}
