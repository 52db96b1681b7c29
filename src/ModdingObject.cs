using System;
using System.Collections.Generic;
using UnityEngine;

// An object preset for stuff that we moddable.
[Serializable]
public class ModdingObject
{
    /// <summary>
    /// Fields default to empty strings rather than null, so a preset with no Description still
    /// serializes every text field.
    /// </summary>
    public string shortName = string.Empty;
    public string fullName = string.Empty;                 // These are for Descriptions
    public string description = string.Empty;
    public string templateName = "Aeroplane_aerowing";     // The template to load into (E.G. Aerowind, Aerowing, Switchblade)
    public string engineAudio = string.Empty;              // Custom engine audio file (will transition to engineHigh at high speed)
    public string engineAudioHigh = string.Empty;          // Custom engine audio file (played at high speed)
    public string skinName = string.Empty;                 // The name of the skin asset to load onto the object (matched with skins in resources)

    // Transforms in which to modify. If any of these exist
    // they will overwrite the default object
    public Dictionary<int,TransformProxy> transforms = new Dictionary<int, TransformProxy>();

    // ——— Methods ————

    public void SaveDescription(Transform t)
    {
        // Only the three text fields are copied; the template, audio and skin names stay as they
        // were.
        Description desc = t.GetComponent<Description>();
        if (desc != null)
        {
            shortName  = desc.shortName;
            fullName   = desc.fullName;
            description = desc.description;
        }
        else Debug.LogError("Tried to save Description, but none found on object: " + t.name);
    }

}

/// <summary>
/// A small data structure that should house everything we need for a mesh object
/// </summary>
public class MeshProxy
{
    public string meshName;
    public string materialName;
}

/// <summary>
/// For serialization purposes. Represents an overriding transform.
/// </summary>
public class TransformProxy
{
    /// <summary>
    /// Position, rotation and scale are each three doubles in x, y, z order; rotation holds local
    /// Euler angles in degrees.
    /// </summary>
    public string name;
    public double[] position;
    public double[] rotation;
    public double[] scale;
    public string prefabName;

    public string meshName;
    public string materialName;

    /// <summary>
    /// -1 means the id was never assigned; HasParent treats any negative parentID as a root.
    /// </summary>
    public int id = -1;
    public int parentID = -1;
    public bool HasParent()
    {
        return parentID >= 0;
    }

    /// <summary>
    /// Captures local values only, so the result is relative to the parent and must be rebuilt
    /// under the same parent to match.
    /// </summary>
    public static TransformProxy FromTransform(Transform input)
    {
        TransformProxy proxy = new TransformProxy();

        proxy.name = input.name;

        Vector3 pos = input.localPosition;
        Vector3 rot = input.localRotation.eulerAngles;
        Vector3 scale = input.localScale;

        proxy.position = new double[] { pos.x, pos.y, pos.z };
        proxy.rotation = new double[] { rot.x, rot.y, rot.z };
        proxy.scale = new double[] { scale.x, scale.y, scale.z };

        // Prefab
        PrefabSpawner prefab = input.GetComponent<PrefabSpawner>();
        if (prefab != null)
        {
            // Only the prefab's name is kept, so Deserialize must find it again by that name.
            proxy.prefabName = prefab.prefab.name;
        }

        // Mesh
        MeshFilter filter = input.GetComponent<MeshFilter>();
        if (filter != null && filter.sharedMesh != null)
        {
            proxy.meshName = filter.sharedMesh.name;
        }

        // Material
        if (input.GetComponent<Renderer>() != null && input.GetComponent<Renderer>().sharedMaterial != null)
        {
            // Only the first shared material's name is kept; extra materials on the renderer are
            // not recorded.
            proxy.materialName = input.GetComponent<Renderer>().sharedMaterial.name;
        }


        // id and parentID are left at -1 here; the caller has to assign them to keep the
        // hierarchy.
        return proxy;
    }

    /// <summary>
    /// Turns this TransformProxy into a Unity prefab.
    /// </summary>
    public GameObject Deserialize(string modPackRoot)
    {
        // Position, rotation and scale are not applied here, so the caller must set them from the
        // stored arrays.
        GameObject tObj = new GameObject();
        tObj.name = name;

        // If this Transform used a prefab element..
        if (!string.IsNullOrEmpty(prefabName))
        {
            PrefabSpawner spawner = tObj.AddComponent<PrefabSpawner>();
            // Built-in prefabs under Resources/ModPrefabs take priority; the mod loader is asked
            // only when none is found.
            GameObject prefab = Resources.Load("ModPrefabs/" + prefabName) as GameObject;
            if (prefab == null) prefab = ModLoader.GetPrefab(prefabName);
            spawner.prefab = prefab;
        }
        else if (!string.IsNullOrEmpty(meshName))
        {
            tObj.AddComponent<MeshFilter>();

            MeshRenderer meshRenderer = tObj.AddComponent<MeshRenderer>();
            ModLoader.LoadMesh(modPackRoot + "/Meshes/" + meshName + ".obj", tObj.transform);

            // The material name is used only to pick decals; otherwise it is ignored and the team
            // material at index 1 is applied.
            if (tObj.name == "decals" || materialName == "decals")
            {
                meshRenderer.sharedMaterial = TeamSettings.Instance.teamDecalMaterials[1];
            }
            else
            {
                meshRenderer.sharedMaterial = TeamSettings.Instance.teamMaterials[1];
            }
        }

        return tObj;
    }
}
