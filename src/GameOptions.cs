using Rewired;
using SerializedData;
using System;

/// <summary>
/// Game options.
/// We've moved away from PlayerData, this is a fresh class to hold all of our game options
/// </summary>
public class GameOptions : BaseData {
	private const string defaultFilename = "GameOptions.sav";

	#region Controller Options
	public bool invertX;
	public bool invertY;
	public bool xInput;
	public bool gunCamera;
	public bool flightAssist;
	public bool swapRollYaw;
	public bool requireLockOn;
	public bool verticalSplit;
	public int cameraFov;
	public bool lockMouse = true;

	#endregion

	#region Display Options 
	/// <summary>
	/// Default version for new options files.
	/// </summary>
	public int version = 28;
	public bool mods = true; //Deprecated!
	public bool vSync;
	public bool fullscreen;
	public int resolutionWidth;
	public int resolutionHeight;
    public bool lowGraphics;
    #endregion

    #region Audio Options 
    /// <summary>
    /// Range 0 to 1. A value of 0 stops the music and sets the mixer to -80 dB in
    /// LoadVolumeOptions.
    /// </summary>
    public double musicVolume = 0.8;
    public double sfxVolume = 1.0;
    #endregion

    #region Game Config
    public bool disableNavMeshGeneration;
	public string language;
	#endregion

	#region conventions
	public bool autoTarget = true;
    public bool bombCamera = true; //R/R bombCamera ON by default (but not released publically yet)
    #endregion

    #region HUD
    /*
     * Byte arrays and (maybe) colors show up weird here
     */ 
    public string hudColorHTML = "ffffff";
	#endregion

	public double mouseSensitivity = 0.2f;
	public double lookSensitivity = 0.2f;
	public double deadzone = 0.2;

	/// <summary>
	/// Saves to file.
	/// Options file found at <Application.persistantDataPath>/GameOptions.sav
	/// </summary>
	public bool Save() {
		return SaveToFile(defaultFilename);
	}

	public static T Load<T>() {
		return LoadFromFile<T>(defaultFilename);
	}

	/// <summary>
	/// Music counts as on for any volume above zero.
	/// </summary>
	public bool IsMusicEnabled() {
		return musicVolume > 0;
	}
}
