/*
 * Keeps the options screen and GameSettings.options in step. UpdateWidgets copies the stored
 * options into the toggles and sliders, and each OnSet handler writes one widget change back into
 * the options. Some handlers also apply the change at once, to QualitySettings, Screen or the
 * volumes through GameSettings.LoadVolumeOptions; the others only store the value for code that
 * reads it later. Awake reapplies the stored vsync and quality choices so they take effect when
 * the menu loads, and Start reloads the volume settings.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class OptionsMenu : MonoBehaviour
{
    public AudioMixer mixer;

    public Toggle invertXButton;
    public Toggle invertYButton;
    public Toggle musicButton;
    public Toggle flightAssistButton;
    public Toggle lockButton;
    public Toggle vsyncButton;
    public Toggle lowGraphicsButton;
    public Toggle fullscreenButton;
    public Toggle autoTargetButton;
    public Toggle bombCameraButton;
    public Toggle gunCameraButton;
    public Toggle modsButton;
    public Toggle swapRollYawButton;
    public Toggle requireLockOnButton;
    public Toggle verticalSplitButton;
    public Slider mouseSensitivitySlider;
    public Slider lookSensitivitySlider;
    public Slider musicVolumeSlider;
    public Slider sfxVolumeSlider;
    public Slider deadzoneSlider;
    public Selector languageSelector;
    
    // Public so other scripts can set it.
    public bool restartSceneWhenClosed = false;

    /// <summary>
    /// Assigning isOn or value raises a widget's change event when the value differs, so any
    /// handler wired to it runs with the stored value it already has. The option values are cast to
    /// float because sliders hold floats.
    /// </summary>
    public void UpdateWidgets() {
        invertXButton.isOn = GameSettings.options.invertX;
        invertYButton.isOn = GameSettings.options.invertY;
        flightAssistButton.isOn = GameSettings.options.flightAssist;
        lockButton.isOn = GameSettings.options.lockMouse;
        vsyncButton.isOn = GameSettings.options.vSync;
        lowGraphicsButton.isOn = GameSettings.options.lowGraphics;
        fullscreenButton.isOn = GameSettings.options.fullscreen;
        autoTargetButton.isOn = GameSettings.options.autoTarget;
        bombCameraButton.isOn = GameSettings.options.bombCamera;
        gunCameraButton.isOn = GameSettings.options.gunCamera;
        modsButton.isOn = GameSettings.options.mods;
        swapRollYawButton.isOn = GameSettings.options.swapRollYaw;
        requireLockOnButton.isOn = GameSettings.options.requireLockOn;
        verticalSplitButton.isOn = GameSettings.options.verticalSplit;
        mouseSensitivitySlider.value = (float)GameSettings.options.mouseSensitivity;
        lookSensitivitySlider.value = (float)GameSettings.options.lookSensitivity;
        musicVolumeSlider.value = (float)GameSettings.options.musicVolume;
        sfxVolumeSlider.value = (float)GameSettings.options.sfxVolume;
        deadzoneSlider.value = (float)GameSettings.options.deadzone;
    }
	
	void Awake() {
        UpdateWidgets();

        // A vSyncCount of 1 waits for every vertical blank, and 0 presents frames without waiting.
        if(GameSettings.options.vSync) {
            QualitySettings.vSyncCount = 1;
        }
        else {
            QualitySettings.vSyncCount = 0;
        }
        if(GameSettings.options.lowGraphics) {
            // Low graphics selects quality level 1 and the normal setting selects level 0, the
            // same mapping that OnSetLowGraphics uses.
            QualitySettings.SetQualityLevel(1);
        }
        else {
            QualitySettings.SetQualityLevel(0);
        }
    }

    void Start() {
        GameSettings.Instance.LoadVolumeOptions();
    }
    
    public void OnSetVSync(bool toggled) {
        GameSettings.options.vSync = toggled;

        if(toggled) {
            QualitySettings.vSyncCount = 1;
        }
        else {
            QualitySettings.vSyncCount = 0;
        }
    }

    public void OnSetResolution(int index) {
        // The index must lie within Screen.resolutions; an out-of-range index throws before any
        // option is changed.
        Resolution res = Screen.resolutions[index];
        GameSettings.options.resolutionWidth = res.width;
        GameSettings.options.resolutionHeight = res.height;
        GameSettings.RefreshGraphicsSettings();
    }

    public void OnSetFullscreen(bool toggled) {
        GameSettings.options.fullscreen = toggled;
        // Screen.fullScreen is set directly as well as stored, and then RefreshGraphicsSettings
        // reapplies the graphics options.
        Screen.fullScreen = toggled;
        GameSettings.RefreshGraphicsSettings();
    }

    public void OnSetAutoTarget(bool toggled) {
        GameSettings.options.autoTarget = toggled;
    }
                                             
    public void OnSetBombCamera(bool toggled) {
        GameSettings.options.bombCamera = toggled;
    }

    public void OnSetGunCamera(bool toggled) {
        GameSettings.options.gunCamera = toggled;
    }

    public void OnSetFlightAssist(bool toggled) {
        GameSettings.options.flightAssist = toggled;
    }

    public void OnSetLockedMouse(bool toggled) {
        GameSettings.options.lockMouse = toggled;
    }

    public void OnSetInvertX(bool toggled) {
        GameSettings.options.invertX = toggled;
    }

    public void OnSetInvertY(bool toggled) {
        GameSettings.options.invertY = toggled;
    }

    public void OnSetMusic(bool toggled) {
        // Changes no option; music on or off follows musicVolume instead, through
        // OnSetMusicVolume.
        Debug.LogError("Tried to toggle music, but it's obsolete. musicVolume should be adjusted instead.");
    }
    
    public void OnSetMods(bool toggled) {
        GameSettings.options.mods = toggled;
    }

    public void OnSetXInput(bool toggled) {
        // UpdateWidgets has no widget for this option, so no toggle is refreshed from the stored
        // value.
        GameSettings.options.xInput = toggled;
    }

    public void OnSetSwapRollYaw(bool toggle) {
        GameSettings.options.swapRollYaw = toggle;
    }

    public void OnSetLowGraphics(bool toggled) {
        GameSettings.options.lowGraphics = toggled;
        if(GameSettings.options.lowGraphics) {
            QualitySettings.SetQualityLevel(1);
        }
        else {
            QualitySettings.SetQualityLevel(0);
        }
    }

    public void OnSetMouseSensitivity(float val) {
        GameSettings.options.mouseSensitivity = val;
    }

    public void OnSetLookSensitivity(float val) {
        GameSettings.options.lookSensitivity = val;
    }
		
	public void OnSetRequireLockOn(bool toggle) {
		GameSettings.options.requireLockOn = toggle;
	}
		
	public void OnSetVerticalSplit(bool toggle) {
		GameSettings.options.verticalSplit = toggle;
	}

    public void OnSetMusicVolume(float val) {
        GameSettings.options.musicVolume = val;
        // Reloading the volume options right after storing the value applies the new level at
        // once, instead of waiting for the next Start.
        GameSettings.Instance.LoadVolumeOptions();
        // A volume of zero or below also records a stats event noting that the music was turned
        // off.
        if(val <= 0f) {
            Stats.Event("game_test", "title", "musicStopped");
        }
    }

    public void OnSetSoundVolume(float vol) {
        GameSettings.options.sfxVolume = vol;
        GameSettings.Instance.LoadVolumeOptions();
    }

    public void OnSetDeadzone(float val) {
        GameSettings.options.deadzone = val;
    }
}
