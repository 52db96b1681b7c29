[System.Serializable]
public class WorldData {
    /// <summary>
    /// File names of the generated map images stored with each world.
    /// </summary>
    public const string heightMapFilename = "heightMap.png";
    public const string temperatureMapFilename = "tempMap.png";
    public const string moistureMapFilename = "moistMap.png";
    /// <summary>
    /// The continent's seed; SiteRenderer seeds Random with it so the same world places the same sites.
    /// </summary>
    public int seed;

}
