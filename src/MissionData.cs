/*
 * Mission record with a name, a description and a site; fullPath is left out of TinyJSON output.
 */
using TinyJSON;

[System.Serializable]
public class MissionData {
    [Skip]
    public string fullPath;

    public const string extension = ".mission.json";
    public string name = "My Cool Mission";
    public string description = "The coollest misson ever!!";

    public SiteData site;
}
