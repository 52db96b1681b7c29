/// <summary>
/// Three doodad kinds, Button, Toggle and Lever, numbered zero through two.
/// </summary>
public enum DoodadType {
  Button,
  Toggle,
  Lever
}
