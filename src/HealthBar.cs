/*
 * Shows a damage sprite for a Destroyable, hidden at full health. It falls back to the parent's
 * Destroyable when none is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour
{
	public Image image;
	public Destroyable destroyable;
	public Sprite[] barTextures;
	private int oldHitPoints;

	private void Start ()
	{
		if (destroyable == null)
			destroyable = transform.parent.GetComponent<Destroyable> ();
	}

	private void Update ()
	{
		if (destroyable != null) {
			// Only changed when damaged
			if (destroyable.currentHitPoints == oldHitPoints)
				return;
			oldHitPoints = destroyable.currentHitPoints;

			// The index scales with remaining health: with 4 sprites and 30 of 100 hit points,
			// floor(4 × 0.3) = 1.
			float healthPercent = (float)destroyable.currentHitPoints / destroyable.hitPoints;
			if (healthPercent >= 1) {
				image.enabled = false;
			} else {
				image.enabled = true;
				int barTextureIndex = Mathf.FloorToInt (barTextures.Length * healthPercent);
				image.sprite = barTextures [barTextureIndex];
			}
		} else {
			image.enabled = false;
		}
	}
}
