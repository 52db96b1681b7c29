using UnityEngine;

/// <summary>
/// Holds TargetType; UNKNOWN marks a hit whose target kind is not known.
/// </summary>
public static class TargetingSystem {
/// <summary>
/// Values 0 to 3 match GuidanceAspect; AirOrGround equals Both, 3.
/// </summary>
public enum TargetType
{
	None,
	Air,
	Ground,
	AirOrGround,
	UNKNOWN
}
}
