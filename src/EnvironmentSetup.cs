/*
 * Applies an EnvironmentSettings asset to the scene at Awake. Fog and ambient colour go to
 * RenderSettings and the sun light gets a tint. Copies of four base materials receive the sky,
 * water, cloud and ground textures or colours, and are then handed to the sky sphere, the water
 * children, the cloud spawner, the overworld and the hex grid. A custom environment held by
 * GameSettings takes precedence over the inspector value. The copies belong to this component and
 * are destroyed in OnDestroy.
 */
using UnityEngine;

public class EnvironmentSetup: MonoBehaviour{
	public EnvironmentSettings settings;
	
	[Header("Scene Objects")]
	public Light sun;
	public Transform waterRoot;
	public Transform skySphere;
	public CloudSpawner clouds;
	public Overworld overworld;
    public HexGrid hexTerrain;
	[Header("Base Materials")]
	public Material waterBaseMaterial;
	public Material skyboxBaseMaterial;
	public Material cloudBaseMaterial;
	public Material groundBaseMaterial;

	/// <summary>
	/// Runtime copies made in ApplyEnvironment; new Material(base) clones the base, so texture and
	/// colour changes never touch the base material assets.
	/// </summary>
	private Material skyboxMaterial;
	private Material waterMaterial;
	private Material cloudMaterial;
	private Material groundMaterial;

    private void Awake(){
        // The environment chosen in EnvironmentMenu replaces the scene's.
        if (GameSettings.Instance.customEnvironment != null) {
            this.settings = GameSettings.Instance.customEnvironment;
        }
        ApplyEnvironment(this.settings);
    }

    void OnDestroy(){
        Cleanup();
    }
	
	/// <summary>
	/// The ground copy exists only when overworld or hexTerrain was set during ApplyEnvironment;
	/// the other three are created on every call.
	/// </summary>
	void Cleanup(){
		Destroy(this.skyboxMaterial);
		Destroy(this.waterMaterial);
		Destroy(this.cloudMaterial);
        Destroy(this.groundMaterial);
	}

    /// <summary>
    /// Can be called again at runtime to switch environments. settings, sun, skySphere, waterRoot
    /// and clouds are used without null checks, so they must all be assigned.
    /// </summary>
    public void ApplyEnvironment(EnvironmentSettings settings) {
        this.settings = settings;

        RenderSettings.fogColor = settings.GetFogColor();
        RenderSettings.ambientLight = settings.GetAmbientColor();

        sun.color = settings.GetSunlightColor();

        //sky texture
        this.skyboxMaterial = new Material(this.skyboxBaseMaterial);
        this.skyboxMaterial.mainTexture = settings.skyboxTexture;
        skySphere.GetComponent<MeshRenderer>().sharedMaterial = this.skyboxMaterial;

        //setup a new water material with water texture
        this.waterMaterial = new Material( this.waterBaseMaterial );
        this.waterMaterial.mainTexture = settings.waterTexture;

        //apply water material to all children of the waterRoot
        for(int c = 0; c < waterRoot.childCount; ++c){
            Renderer rend = waterRoot.GetChild(c).GetComponent<Renderer>();
            if(rend != null){
                rend.sharedMaterial = this.waterMaterial;
            }

        }

        //setup new cloud material and apply
        this.cloudMaterial = new Material( this.cloudBaseMaterial );
        // The cloud colour goes into the _Emission property, not the main colour.
        this.cloudMaterial.SetColor("_Emission", settings.GetCloudColor());

        //set cloud material
        this.clouds.materialOverride = this.cloudMaterial;

        //setup new ground material and apply
        if (overworld != null || hexTerrain != null) {
            this.groundMaterial = new Material(this.groundBaseMaterial);
            this.groundMaterial.mainTexture = settings.groundPalette;
            // Naming the material after the palette lets the log line below report which palette
            // is in use.
            this.groundMaterial.name = settings.groundPalette.name;
        }

        //set ground material
        if (overworld != null) {

            overworld.chunkMaterial = this.groundMaterial;

        }else {
            Debug.LogWarning("Overworld not found, ground environment settings not setup!");
        }

        if (hexTerrain != null) {
            hexTerrain.terrainMaterial = groundMaterial;
        }
        Debug.Log("Environment " + settings.name + ": sunlight " + sun.color + ", ambient " + RenderSettings.ambientLight + ", fog " + RenderSettings.fogColor + ", clouds " + settings.GetCloudColor() + ", ground " + (groundMaterial != null ? groundMaterial.name : "none"));
    }
}
