using UnityEngine;

/// <summary>
/// The effects a craft leaves when it dies; AddFX (in AirfoilCorpse.cs) plays them.
/// </summary>
[System.Serializable]
public class DeathFXSettings
{
	public GameObject boomPrefab;
	public GameObject trailPrefab;
	public int extraBooms;
	public int extraTrails;
}
