using UnityEngine;

/// <summary>
/// Values 0 to 3 match GuidanceAspect; AirOrGround equals Both, 3.
/// </summary>
public enum TargetType
{
	None,
	Air,
	Ground,
	AirOrGround
}
