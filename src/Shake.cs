using UnityEngine;

/// <summary>
/// Jitters this transform's local position for a while, then puts it back.
/// </summary>
public class Shake : MonoBehaviour
{
	public float duration = 0.5f;
	public float magnitude = 0.1f;

	float timeLeft;
	float strength;
	Vector3 origin;

	/// <summary>
	/// Shakes with this component's own duration and magnitude.
	/// </summary>
	public void DoEffect() {
		OnShake(duration, magnitude);
	}

	public void OnShake(float shakeDuration, float shakeMagnitude) {
		if (timeLeft <= 0) {
			origin = transform.localPosition;
		}
		timeLeft = shakeDuration;
		strength = shakeMagnitude;
	}

	void Update() {
		if (timeLeft <= 0) {
			return;
		}
		timeLeft -= Time.deltaTime;
		transform.localPosition = timeLeft > 0 ? origin + Random.insideUnitSphere * strength : origin;
	}
}
