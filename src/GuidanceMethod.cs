/// <summary>
/// None is 0, the default for an unassigned field. Each other member names how a missile keeps its
/// target.
/// </summary>
public enum GuidanceMethod {
  None,
  FireAndForget,     // Essentially no guidance other than travelling directly to the target. Immune to everything.
  SemiActive,        // You need to keep your radar locked on to the target. Guidance is lost if your target gets behind geometry.
  Infrared,          // Requires Environmental Insulation (a weather system) or a light source to see or reaches max range.
  AntiRadar,         // You lose guidance when your target shuts down their active radar beam.
  Camera,            // Your vision of the target is needed to keep guidance. Susceptible to Stealth and will suffer at max range..
  CameraMark,
}
