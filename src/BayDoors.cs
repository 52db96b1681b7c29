using UnityEngine;

public class BayDoors : MonoBehaviour {
	
	public bool open = false;
	
	public Transform leftDoor;
	public Transform rightDoor;
	
	public float openSpeed = 10;
	
	public float limit = 100.0f;

	/// <summary>
	/// Doors rotate in opposite directions; with limit 100 open means left z at or below 260 and
	/// right z at or above 100.
	/// </summary>
	public bool isOpened {
		get {
			return leftDoor.rotation.eulerAngles.z <= 360 - limit && rightDoor.rotation.eulerAngles.z >= limit;
		}
	}
	
	/// <summary>
	/// Closed means both doors are back at z 0 or one step past it, as signed angles: the left at or
	/// above 0 (0 to 180), the right at or below 0 (180 to 360).
	/// </summary>
	public bool isClosed {
		get {
			return Mathf.DeltaAngle(0, leftDoor.rotation.eulerAngles.z) >= 0 && Mathf.DeltaAngle(0, rightDoor.rotation.eulerAngles.z) <= 0;
		}
	}
	
	void Update () {
	
		if (open && !isOpened) {
			// Rotation is per frame until the angle checks pass, so doors may overshoot by one
			// step.
			leftDoor.Rotate(0, 0, Time.deltaTime * - openSpeed);
			rightDoor.Rotate(0, 0, Time.deltaTime * openSpeed);
		}
		else if (!open && !isClosed) {
			leftDoor.Rotate(0, 0, Time.deltaTime * openSpeed);
			rightDoor.Rotate(0, 0, Time.deltaTime * - openSpeed);
		} 
	}
}
