/*
 * Static helpers for looking into prefabs: finding the Description component, the graphics root
 * and the skin and decal materials. PrepareVisualPrefab readies an instance for display on the GUI
 * layer by muting its audio, hiding its trails and showing its afterburner.
 */
using UnityEngine;

public class PrefabUtils
{
    public static Description GetDescription(GameObject prefab)
    {
        Description d = prefab.GetComponent<Description>();
        if (d == null)
            d = prefab.GetComponentInChildren<Description>();
        if (d == null)
            d = prefab.GetComponent<Description>();

        //Assume first child has description
        if (d == null)
        {
            // A direct lookup on the first child can still reach a Description on an inactive
            // child, which the search above skips.
            Transform child = prefab.transform.GetChild(0);
            if (child != null)
                d = child.GetComponent<Description>();
        }
        return d;
    }

    public static Transform GetGraphicsRoot(GameObject prefab, string graphicsLocation = null)
    {
        Transform graphics = null;

        // An explicit path is tried first. After that come a direct "graphics" child and then
        // Utils.FindInHierarchy, with null if none of them match.
        if (!string.IsNullOrEmpty(graphicsLocation))
        {
            graphics = prefab.transform.Find(graphicsLocation);
        }
        if (graphics == null)
            graphics = prefab.transform.Find("graphics");
        if (graphics == null)
            graphics = Utils.FindInHierarchy(prefab.transform, "graphics");
        return graphics;
    }

    public static Material GetSkinMaterial(GameObject skinPrefab)
    {
        Transform graphics = skinPrefab.transform.Find("graphics");
        if (graphics != null)
        {
            // sharedMaterial is the asset material, so changing it affects every renderer that
            // uses it.
            return graphics.GetComponent<Renderer>().sharedMaterial;
        }
        return null;
    }

    public static Material GetDecalMaterial(GameObject skinPrefab)
    {
        Material mat = null;
        Transform decals = skinPrefab.transform.Find("decals");
        if (decals != null)
        {
            mat = decals.GetComponent<Renderer>().sharedMaterial;
        }
        return mat;
    }

    public static void PrepareVisualPrefab(GameObject obj)
    {
        // Cleanup functions; Disable scripts/trails/audio/active
        obj.transform.localScale = Vector3.one;

        Utils.SetLayer(obj.transform, LayerMask.NameToLayer("GUI"));

        // Deactivates each trail's whole GameObject; a trail sitting directly under
        // graphics/afterburner is switched back on by the loop below.
        foreach (TrailRenderer t in obj.GetComponentsInChildren<TrailRenderer>())
        {
            t.gameObject.SetActive(false);
        }

        foreach (AudioSource source in obj.GetComponentsInChildren<AudioSource>())
        {
            source.enabled = false;
        }

        Transform afterburn = obj.transform.Find("graphics/afterburner");
        if (afterburn != null)
        {
            afterburn.gameObject.SetActive(true);
            // Iterating a Transform visits only its direct children, so deeper afterburner objects
            // keep their own active state.
            foreach (Transform t in afterburn)
            {
                t.gameObject.SetActive(true);
            }
        }
    }
}
