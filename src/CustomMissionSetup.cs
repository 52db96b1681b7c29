using UnityEngine;

public class CustomMissionSetup : MonoBehaviour {

    public EnvironmentSetup environment;
    public SkyRogueContinentGenerator continent;
    public SiteRenderer renderer;

    void Awake()
    {
        // Don't continue if we don't have a chosen mission
        if (GameSettings.Instance.customMission == null)
        {
            // Only this component is destroyed; the GameObject and its other components stay
            // alive.
            Destroy(this);
            return;
        }

        // Setup our environment from the .site file        
        SiteData site = GameSettings.Instance.customMission.site;
        
        // A null result keeps whatever settings the environment already has.
        EnvironmentSettings e = EnvironmentSettings.Load(site.environmentFullPath);

        // If unassigned, use whatever default is there
        if (e != null)
        {
            environment.settings = e;            
        }

        // Setup our continent using the .site data

        continent.generateNew = false;
        // The continent is built from the site file, and this must happen before Init reads it.
        continent.worldfile = site.fullPath;
        continent.Init();

        // Render the site data onto our continent
        renderer.Render(site);
    }
}
