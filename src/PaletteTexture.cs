using UnityEngine;

/// <summary>
/// Controls a palette texture to be used on objects in SkyRogue.
/// </summary>
public class PaletteTexture : MonoBehaviour {

    public int colorsPerRow = 4;
    public Material baseMaterial;
    public Texture2D palette;

    static PaletteTexture singleton;

    void Awake()
    {
        // The last PaletteTexture to wake becomes the Instance; any earlier one is silently
        // replaced.
        singleton = this;
    }

    /// <summary>
    /// Returns the singleton.
    /// </summary>
    public static PaletteTexture Instance
    {
        get { return singleton; } 
    }

    /// <summary>
    /// Sets the UV of a given object to point at the given color index.
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="i"></param>
    public void SetUVsToColor(GameObject obj, int colorIndex)
    {
        MeshFilter filter = obj.GetComponent<MeshFilter>();
        if (filter != null)
        {
            // filter.mesh creates a per-object copy, so recolouring one object leaves others with
            // the same mesh untouched.
            Mesh mesh = filter.mesh;
            Utils.SetUVs(mesh, GetColorOffset(colorIndex));
        }
    }

    /// <summary>
    /// Gets the UV location (offset) for a color given its index number.
    /// </summary>
    /// <returns>The color offset.</returns>
    /// <param name="colorIndex">Color index.</param>
    public Vector2 GetColorOffset(int colorIndex)
    {
        Vector2 offset = new Vector2();

        // colorIndex / colorsPerRow is integer division, so Floor has no effect; row counts down
        // from the top.
        float row = Mathf.Floor(colorIndex / colorsPerRow);
        float UVx = 1.0f / colorsPerRow;
        // Example with 4 per row and index 6: row 1, x = 2 * 0.25 = 0.5, y = 1 - 0.25 = 0.75.
        offset.x = (colorIndex - row * colorsPerRow) * UVx;
        // Dividing the row by colorsPerRow assumes the palette grid is square.
        offset.y = 1 - (row / colorsPerRow);

        offset += new Vector2(0.01f, -0.01f);  // In order to make the UVs centered on the color

        return offset;
    }
}
