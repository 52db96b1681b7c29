/*
 * Resolves an environment path into an EnvironmentSettings asset. It first tries Resources, and
 * otherwise builds the asset from image files in a mod folder; it also exposes palette colours
 * read from the environment texture.
 */
using System.IO;
using UnityEngine;

public class EnvironmentSettings : ScriptableObject
{
    public string environmentName;
    public Texture2D environmentPalette;
    public Texture2D groundPalette;
    public Texture2D skyboxTexture;
    public Texture2D waterTexture;

    public static EnvironmentSettings Load(string environmentPath)
    {
      if(string.IsNullOrEmpty(environmentPath))
      {
        return null;
      }
      // The path is appended directly to the resource prefix, so it must carry its own leading
      // separator to name a subfolder.
      EnvironmentSettings settings = Resources.Load("ModPrefabs/Environments" + environmentPath) as EnvironmentSettings;
    	if(settings != null)
    	{
        return settings;
    	}
      else
      {
        // The fallback builds a ScriptableObject through CreateInstance, and loads
        // each texture from disk inside the environment's folder, which names it. Mod folder
        // paths come with or without a trailing separator.
        environmentPath = environmentPath.TrimEnd('/', '\\') + "/";
        EnvironmentSettings newSettings = ScriptableObject.CreateInstance<EnvironmentSettings>();
        // For "Mods/Desert", the path becomes "Mods/Desert/", GetDirectoryName yields
        // "Mods/Desert", and GetFileName yields "Desert".
        newSettings.name = Path.GetFileName(Path.GetDirectoryName(environmentPath));
        newSettings.environmentPalette = Utils.LoadTextureFromFile(environmentPath + EnvironmentSettingsData.environmentPalette);
        newSettings.groundPalette = Utils.LoadTextureFromFile(environmentPath + EnvironmentSettingsData.groundPalette);
        newSettings.skyboxTexture = Utils.LoadTextureFromFile(environmentPath + EnvironmentSettingsData.skyboxTexture);
        newSettings.waterTexture = Utils.LoadTextureFromFile(environmentPath + EnvironmentSettingsData.waterTexture);
        return newSettings;
      }
    }

    /// <summary>
    /// The palette holds one colour per pixel in column 0: row 0 is sunlight, 1 is ambient, 2 is
    /// fog and 3 is cloud. GetPixel needs the texture to be readable.
    /// </summary>
    public Color GetSunlightColor()
    {
      return environmentPalette.GetPixel(0, 0);
    }

    public Color GetAmbientColor()
    {
      return environmentPalette.GetPixel(0, 1);
    }

    public Color GetFogColor()
    {
      return environmentPalette.GetPixel(0, 2);
    }

    public Color GetCloudColor()
    {
      return environmentPalette.GetPixel(0, 3);
    }
}
