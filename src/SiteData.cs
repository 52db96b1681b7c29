/*
 * Site record holding world and environment names, player start, elevation cap and spawns; both
 * full paths are left out of TinyJSON output.
 */
using System.Collections.Generic;

[System.Serializable]
public class SiteData {
	public string worldName;
	public string environmentName;
    [TinyJSON.Skip]
    public string fullPath;
    [TinyJSON.Skip]
    public string environmentFullPath;

    public double[] playerStartPosition;
	public int maxElevation;

	public List<SpawnData> spawns; //check mission if you adjust
}
