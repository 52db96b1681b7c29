using UnityEngine;

/// <summary>
/// Destroys its object lifetime seconds after it starts.
/// </summary>
public class DestroyTimer : MonoBehaviour
{
	public float lifetime = 5f;

	void Start() {
		Destroy(gameObject, lifetime);
	}
}
