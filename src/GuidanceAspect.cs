/// <summary>
/// Bit values for guidance targets; Both is Air OR Ground, equal to three.
/// </summary>
public enum GuidanceAspect {
  None = 0,
  Air = 1,
  Ground = 2,
  Both = Air | Ground
}
