using UnityEngine;

/// <summary>
/// Keeps a HUD marker over a point in the world, as activeCamera sees it. The marker is
/// anchored at the centre of its parent rect (the canvas); behind the camera it moves off-screen.
/// </summary>
public class WorldToScreen : MonoBehaviour
{
	public Camera activeCamera;
	public Vector3 worldPosition;

	void LateUpdate()
	{
		RectTransform rt = transform as RectTransform;
		if (activeCamera == null || rt == null) {
			return;
		}
		Vector3 v = activeCamera.WorldToViewportPoint(worldPosition);
		if (v.z <= 0f) {
			v.x = v.y = 9999f;
		}
		RectTransform area = rt.parent as RectTransform;
		Vector2 size = area != null ? area.rect.size : new Vector2(Screen.width, Screen.height);
		rt.anchoredPosition = new Vector2((v.x - 0.5f) * size.x, (v.y - 0.5f) * size.y);
	}
}
