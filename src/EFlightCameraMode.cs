/// <summary>
/// Flight camera modes; Max equals seven, the count of modes before it.
/// </summary>
public enum EFlightCameraMode {
	Chase,
	FlyBy,
	TrackTarget,
	Orbit,
	Cockpit,
	Wing,
	FlightAssist,
	Max
}
