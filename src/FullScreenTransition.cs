using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A full-screen colour fade: In fades from the colour to clear (then hides itself), Out fades
/// from clear to the colour and stays. The colour goes to the UI graphics and renderer on this
/// object and below.
/// </summary>
public class FullScreenTransition : MonoBehaviour
{
	public Color color = Color.white;
	public float duration = 1f;

	float alpha;
	float target;

	public void OnTransitionIn()
	{
		Begin(1f, 0f);
	}

	public void OnTransitionOut()
	{
		Begin(0f, 1f);
	}

	void Begin(float from, float to)
	{
		gameObject.SetActive(true);
		enabled = true;
		alpha = from;
		target = to;
		Apply();
	}

	void Update()
	{
		alpha = duration > 0f ? Mathf.MoveTowards(alpha, target, Time.unscaledDeltaTime / duration) : target;
		Apply();
		if (alpha <= 0f && target <= 0f) {
			gameObject.SetActive(false);
		}
	}

	void Apply()
	{
		Color c = color;
		c.a = alpha;
		foreach (Graphic g in GetComponentsInChildren<Graphic>()) {
			g.color = c;
		}
		foreach (Renderer r in GetComponentsInChildren<Renderer>()) {
			r.material.color = c;
		}
	}
}
