/*
 * Writes a palette color into this object's mesh UVs on wake, and writes it again whenever
 * colorIndex changes at runtime.
 */
using UnityEngine;

public class PaletteColorizer : MonoBehaviour
{
    public PaletteTexture palette;

    public int colorIndex;
    private int lastColorIndex;

    void Awake()
    {
        palette.SetUVsToColor(this.gameObject, colorIndex);
        lastColorIndex = colorIndex;
    }

    void Update()
    {
        if (colorIndex != lastColorIndex)
        {
            Awake();
        }
    }
}
