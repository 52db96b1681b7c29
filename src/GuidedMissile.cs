using UnityEngine;

/// <summary>
/// Steers a missile bullet at its shooter's target. lockOnSpeed is how fast the shooter's lock
/// sweeps on, targettingCone the half-angle in which a target can be locked.
/// </summary>
public class GuidedMissile : MonoBehaviour
{
	public GuidanceMethod guidance;
	public GuidanceAspect aspect;
	public float lockOnSpeed = 30f;
	public float targettingCone;

	void FixedUpdate() {
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// True when the weapon is guided and its aspect covers the target's kind, air or ground.
	/// </summary>
	public static bool CanGuide(WeaponDescription w, Destroyable target, Transform shooter, Transform origin) {
		if (w == null || target == null || w.guidanceMethod == GuidanceMethod.None) {
			return false;
		}
		GuidanceAspect kind = target.isAirTarget ? GuidanceAspect.Air : GuidanceAspect.Ground;
		return (w.guidanceAspect & kind) != 0;
	}
}
