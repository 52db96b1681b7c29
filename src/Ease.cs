/// <summary>
/// Nineteen easing curve kinds, plus Easer, a delegate mapping progress t to a float.
/// </summary>
public enum EaseType {
  Linear,
  QuadIn, QuadOut, QuadInOut,
  CubeIn, CubeOut, CubeInOut,
  BackIn, BackOut, BackInOut,
  ExpoIn, ExpoOut, ExpoInOut,
  SineIn, SineOut, SineInOut,
  ElasticIn, ElasticOut, ElasticInOut
}

public delegate float Easer(float t);
