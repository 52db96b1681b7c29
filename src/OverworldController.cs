/*
 * Runs the overworld scene for one player. Start fades in from black and ticks the day-night cycle
 * once. Update advances game time only while that player's movement axes are non-zero. OnSaveGame
 * writes the character data and mirrors the file name, biome and time into PlayerPrefs. LoadLevel
 * fades to black and changes scene one second later through Invoke.
 */
using UnityEngine;
using Calnolor.Data;

public class OverworldController : MonoBehaviour {
    public Overworld overworld;
    public string characterFile;
    public bool newCharacter;
    public Transform currentSite;
    public Transform siteGUI;
    public Transform overworldGUI;
    public DayNightCycle dayNight;
    public CharacterData data;

    /// <summary>
    /// Appended to the input axis names, so player 1 reads Horizontal_1 and Vertical_1.
    /// </summary>
    public int humanPlayer = 1;

    private string loadLevelName = string.Empty;

    void Start() {
        GameObject fader = Resources.Load("Effects/effect_fullscreenfade_from" + "black") as GameObject;
        Instantiate(fader, Vector3.zero, Quaternion.identity);

        dayNight.OnTick(0);
    }

    void Update() {
        if (Input.GetAxis("Horizontal_" + humanPlayer) != 0 || Input.GetAxis("Vertical_" + humanPlayer) != 0) {
            // Time runs at twice real time while the player moves and stops while they stand
            // still.
            dayNight.OnTick(Time.deltaTime * 2);
        }
    }

    public bool OnSaveGame() {
        if (string.IsNullOrEmpty(this.characterFile)) {
            // Without an explicit file, the character's name selects the file, relative to the
            // save folder.
            this.characterFile = string.Format("../Save/character_{0}.json", this.data.name);
        }

        // The position is stored as rounded x and z integers, and those integers are used directly
        // as grid indices in the biome lookup below.
        this.data.worldPosition = SerializedData.BaseData.StoreFakeVector2(transform.position);
        this.data.time = dayNight.gameTime.Ticks;
        this.data.SaveToFile(this.characterFile);

        PlayerPrefs.SetString("characterFile", this.characterFile);

        string currBiome = overworld.GetBiomeAt(data.worldPosition[0], data.worldPosition[1]);
        PlayerPrefs.SetString("currentBiomeName", currBiome);
        PlayerPrefs.SetString("currentTime", dayNight.gameTime.Ticks.ToString());

        return true;
    }

    private void LoadLevel(string levelName) {
        loadLevelName = levelName;
        GameObject fader = Resources.Load("Effects/effect_fullscreenfade_black") as GameObject;
        Instantiate(fader, Vector3.zero, Quaternion.identity);

        // The one-second delay lets the fade play before the scene changes. The level name travels
        // through loadLevelName because Invoke passes no arguments.
        Invoke("doLoadLevel",1.0f);
    }

    private void doLoadLevel() {
        Application.LoadLevel(loadLevelName);
    }
}
