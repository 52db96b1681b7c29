/*
 * File names inside an environment folder, which EnvironmentSettings.Load joins to the folder path
 * to load each texture.
 */
using UnityEngine;

public class EnvironmentSettingsData
{
    public const string environmentPalette = "environment.png";
    public const string groundPalette      = "ground.png";
    public const string skyboxTexture      = "skybox.png";
    public const string waterTexture       = "water.png";
}
