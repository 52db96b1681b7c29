/// <summary>
/// Lists the two Aeropedia categories, Enemies and Techs, valued zero and one.
/// </summary>
public enum AeropediaType {
  Enemies,
  Techs
}
