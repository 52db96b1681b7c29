/*
 * Tile terrain kinds, with Empty as the zero default value.
 */
using UnityEngine;

public enum TileType {
  Empty,
  Grass,
  Forest,
  Hills,
  Mountain
}
