/*
 * Holds default flight parameters for a fighter and, at Awake, loads its mesh from an OBJ file in
 * the mod folder; the loader always uses one fixed file name.
 */
using UnityEngine;

public class FighterInfoLoader : MonoBehaviour
{
    public FighterInfo info;

    void Awake()
    {
	    info = new FighterInfo();
        info.meshFileName = "fighter_basilisk.obj";
        info.LoadMesh(info.meshFileName, this.transform);
    }
}

public class FighterInfo
{
    public string meshFileName = string.Empty;
    public float maxThrust = 1000.0f;
    public float maxSpeed = 100.0f;
    public float throttleChangeSpeed = 0.5f;
    public float maxFuel = 10.0f;
    public float bankSpeed = 1.0f;

    public float stallAirspeed = 10.0f;
    public float wingArea = 15.0f;
    public float baseDrag = 2.0f;
    public float climbPerformance = 3.0f;
    public float divePerformance = 1.5f;
    public float dragCoefficient = 0.05f;
              
    public float ceiling = 2000.0f;

    public void LoadMesh(string loadMeshFromFile, Transform fighterTransform)
    {
        if (!string.IsNullOrEmpty(loadMeshFromFile))
        {
            ObjImporter newImporter = new ObjImporter();

            // The path is modRootDir followed directly by the file name. A null or empty name
            // leaves the mesh unchanged. The fighter needs a "graphics/mesh" child with a
            // MeshFilter.
            Mesh modMesh = newImporter.ImportFile(ModLoader.modRootDir + loadMeshFromFile);

            Transform graphics = fighterTransform.Find("graphics/mesh");
            graphics.GetComponent<MeshFilter>().mesh = modMesh;
            graphics.localScale = Vector3.one;
        }
    }
}
