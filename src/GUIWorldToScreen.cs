/*
 * Keeps a GUI object over its parent's world position each LateUpdate by converting the parent
 * position plus an offset into viewport coordinates. Start records the starting local position as
 * that offset, along with each child's local offset. Children are then placed at the same viewport
 * point plus their own offsets. AttachTo reparents the object and replaces the offset.
 */
using UnityEngine;

public class GUIWorldToScreen : MonoBehaviour {

	public Camera cam;
	public bool clampToEdge;
	
	private Vector3 worldPosition;
	private Vector3 offset;
	private Vector3[] childOffsets;
	
	void Start () {
		worldPosition = transform.position;
		offset = transform.localPosition;
		
		if(cam == null)
			cam = Camera.main;
		
		if(transform.childCount > 0) {
			childOffsets = new Vector3[transform.childCount];
			for(int i = 0; i < transform.childCount; i ++)
				childOffsets[i] = transform.GetChild(i).localPosition;
		}
	}
	
	public void AttachTo(Transform newParent, Vector3 newOffset) {
		transform.parent = newParent;
		offset = newOffset;
	}	
	
	void LateUpdate () {
		if(transform.parent != null) {

			Vector3 targetPos;
			Vector3 direction = transform.parent.position - cam.transform.position;
			targetPos = cam.WorldToViewportPoint(transform.parent.position+offset);
			
			// Don't show anything behind the camera: a target behind it is pinned to the screen's edge
			if(clampToEdge) {
				// A negative dot product means the parent is behind the camera. The larger
				// coordinate is set to 1, so (0.7, 0.2) becomes (1, 0.2).
				if(Vector3.Dot(cam.transform.forward, direction) < 0) {
					if(targetPos.x > targetPos.y) {
						targetPos.x = 1;
					} else {
						targetPos.y = 1;
					}
				}
				targetPos.x = Mathf.Clamp(targetPos.x, 0, 1);
				targetPos.y = Mathf.Clamp(targetPos.y, 0, 1);
			} else if(targetPos.z <= 0) {
				targetPos.x = 9999.9f;
				targetPos.y = 9999.9f;
			}

			transform.position = targetPos;
			
			if(transform.childCount > 0) {
				for(int i = 0; i < childOffsets.Length; i ++) {
					transform.GetChild(i).position = targetPos+childOffsets[i];
				}
			}
		}
	}
}
