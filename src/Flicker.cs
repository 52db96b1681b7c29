using System.Collections;
using UnityEngine;

/// <summary>
/// Blinks an object's renderers on and off, then leaves them on and removes itself.
/// </summary>
public class Flicker : MonoBehaviour
{
	/// <summary>
	/// Toggles the renderers under target every interval seconds for duration seconds.
	/// </summary>
	public static void DoEffect(GameObject target, float interval, float duration) {
		Flicker f = target.GetComponent<Flicker>();
		if (f == null) {
			f = target.AddComponent<Flicker>();
		}
		f.StopAllCoroutines();
		f.StartCoroutine(f.Blink(interval, duration));
	}

	IEnumerator Blink(float interval, float duration) {
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		bool visible = true;
		for (float t = 0; t < duration; t += interval) {
			visible = !visible;
			foreach (Renderer r in renderers) {
				r.enabled = visible;
			}
			yield return new WaitForSeconds(interval);
		}
		foreach (Renderer r in renderers) {
			r.enabled = true;
		}
		Destroy(this);
	}
}
