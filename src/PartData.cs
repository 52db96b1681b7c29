using UnityEngine;

/// <summary>
/// Serialized data for a single part
/// </summary>
public class PartData
{

    /// <summary>
    /// Creates a new PartData
    /// </summary>
    /// <param name="partID">The part ID, in Resources</param>
    public PartData(string partID, int x, int y, int z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
        this.partID = partID;
    }

    public int x;
    public int y;
    public int z;

    /// <summary>
    /// Rebuilt from the integer fields on every read, so positions always fall on whole units, e.g.
    /// (2, 0, -1).
    /// </summary>
    public Vector3 Position
    {
        get
        {
            return new Vector3(x, y, z);
        }
    }

    public string partID;
}
