/*
 * A Chooser that adds a texture for choice indicators.
 */
using UnityEngine;

public class MultiChooser : Chooser {

  public Texture2D choiceIndicators;
}
