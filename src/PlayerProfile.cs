/*
 * Holds profile-wide flags, joystick calibration strings and the control and menu binding strings.
 * It saves and loads them under one fixed filename through the inherited BaseData helpers.
 */
using System.Collections.Generic;
using SerializedData;

public class PlayerProfile : BaseData
{
    private const string defaultFilename = "PlayerProfile.sav";

    public bool tutorialComplete;
    public bool doQuickstart;

	public List<string> joystickCalibrations = new List<string>();

    public string controlBindings;
    public string menuBindings;

    public int version = 26;

    public PlayerProfile() { }

    public string GetDefaultFilename()
    {
        return defaultFilename;
    }

    //Instance methods
    public bool Save()
    {
        return SaveToFile(defaultFilename);
    }

    public static T Load<T>()
    {
        return LoadFromFile<T>(defaultFilename);
    }
}
