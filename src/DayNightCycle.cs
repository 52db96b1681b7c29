/*
 * Drives a game clock from real time and uses its time of day to set the sun light's angle,
 * intensity and colour, as well as the skybox tint, fog and ambient colour. Start restores the
 * clock from player prefs and works out dawn and sunset through SetDayLength. After that, each
 * Update calls OnTick, which advances gameTime; the gameTime setter refreshes the cached
 * seconds-of-day that updateSun reads. SetDayLength has to run before the first tick, because
 * dawn, sunset and seconds_of_sunlight start at zero.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

public class DayNightCycle : MonoBehaviour
{
	public bool automaticallyTick = true;
	/// <summary>
	/// Game seconds added per real second. At 60, one real second is one game minute, so a full day
	/// takes 1440 real seconds.
	/// </summary>
	public int gameSecondsPerRealSecond = 60;
	/// <summary>
	/// Fraction of the day that is lit, centred on noon; SetDayLength turns it into dawn and sunset
	/// times.
	/// </summary>
	public float lengthOfDay = 0.5f;
	public long startTicks;
	public Light sunlight;
	public float max_sunlight = 0.6f;
	public float max_moonlight = 0.2f;
	public Color[] sunlightColors;
	public Color[] moonlightColors;
	public Color skyColor;
	public Color dayAmbient = new Color(0.4f, 0.4f, 0.4f, 255);
	public Color nightAmbient = new Color(0.2f, 0.2f, 0.2f, 255);
	public Color dayFog;
	public Color nightFog;
	public GUIText timeDisplay;
	private float seconds;
	private float seconds_in_day = 86400; // 60 * 60 * 24 = 86400
	private float day_percent;
	private float half_day_length_percent;

	private float seconds_of_sunlight;
	private float seconds_of_night;
	private float dawn; // = seconds_in_day * (.5f - half_day_length_percent);
	private float sunset; // = seconds_in_day * (.5f + half_day_length_percent);

	public bool modifySkybox = true;

	private float intended_sun_angle;

	[NonSerialized] private System.DateTime _gameTime;
	public System.DateTime gameTime
	{
		get
		{
			return _gameTime;
		}
		set
		{
			_gameTime = value;
			// Keeps seconds as whole seconds since midnight, dropping the date and any fraction of
			// a second; 13:30:15 gives 48615.
			this.seconds = gameTime.Hour * 60 * 60;
			this.seconds += gameTime.Minute * 60;
			this.seconds += gameTime.Second;
		}
	}

	void Start()
	{
		if(enabled)
		{
			// The saved value is a DateTime tick count stored as a string. The default of 1000
			// ticks is a tenth of a millisecond after DateTime's minimum, so the clock starts just
			// past midnight. long.Parse throws if the stored string is not a number.
			string timeStr = PlayerPrefs.GetString("currentTime", "1000");
			gameTime = new DateTime(long.Parse(timeStr));
			SetDayLength(lengthOfDay);
			// A zero tick places the sun for the restored time without advancing the clock.
			OnTick(0);
		}
	}

	void Update()
	{
		if(automaticallyTick)
		{
			OnTick(Time.deltaTime);
		}
	}

	public void OnTick(float deltaTime)
	{
		gameTime = gameTime.AddSeconds(deltaTime * gameSecondsPerRealSecond);
		if (seconds >= seconds_in_day)
		{
			seconds -= seconds_in_day;
		}

		updateSun();

		if(timeDisplay)
		{
			timeDisplay.text = gameTime.ToLongDateString() + "\n" + gameTime.ToLongTimeString();
		}
	}
	
	void SetDayLength(float length)
	{
		lengthOfDay = length;
		this.half_day_length_percent = lengthOfDay / 2;
		this.seconds_of_sunlight = seconds_in_day * lengthOfDay;
		this.seconds_of_night = seconds_in_day * (1 - lengthOfDay);

		// With lengthOfDay 0.5, dawn is 86400 × 0.25 = 21600 (06:00), sunset is 64800 (18:00), and
		// seconds_of_sunlight is 43200.
		this.dawn = seconds_in_day * (.5f - half_day_length_percent);
		this.sunset = seconds_in_day * (.5f + half_day_length_percent);
	}

	void updateSun()
	{
		float sun_intensity = 0;
		Color currentSunlightColor = Color.black;
		day_percent = 0;

        intended_sun_angle = 0;
		if (seconds > dawn && seconds < sunset)
		{
			float timeOfDay = seconds - dawn;
			day_percent = timeOfDay / seconds_of_sunlight;
            // The sun's pitch sweeps from 0° at dawn to 180° at sunset. Outside daylight it stays
            // at 0, with zero intensity and black light.
            intended_sun_angle = Mathf.Lerp(0, 180, day_percent);
            // Intensity ramps up over the first quarter of daylight and down over the last, and is
            // clamped to full in between. A day_percent of 0.1 gives 0.4 × max_sunlight; anything
            // from 0.25 to 0.75 gives max_sunlight.
            float tempSunIntensity = day_percent * 4;
            if (day_percent > .5f)
            {
                tempSunIntensity = (1- day_percent) * 4;
            }
			sun_intensity = Mathf.Lerp(0, max_sunlight, Mathf.Min(tempSunIntensity, 1));

			if(sunlightColors.Length > 1)
			{
				// Daylight is split into Length − 1 equal segments, one per pair of neighbouring
				// colours. With three colours and 43200 s of sunlight, each segment is 21600 s, so
				// timeOfDay 30000 gives index 1 and t = 8400 / 21600 ≈ 0.39.
				float lerpLength = seconds_of_sunlight / (sunlightColors.Length - 1);
				int index = (int)Mathf.Floor(timeOfDay/lerpLength);
				float t = (timeOfDay % lerpLength) / lerpLength;
				currentSunlightColor = Color.Lerp(sunlightColors[index], sunlightColors[index+1], t);
			}
			else if(sunlightColors.Length == 1)
			{
				currentSunlightColor = sunlightColors[0];
			}
		}

		sunlight.transform.eulerAngles = new Vector3(intended_sun_angle, 45, 0);
		sunlight.intensity = sun_intensity;
		sunlight.color = currentSunlightColor;

		Color night = new Color(0, 0, 0, 0);
		Color day = Color.white;
		if(modifySkybox)
		{
			// The skybox tint follows sun_intensity, so it never gets brighter than max_sunlight
			// times white.
			RenderSettings.skybox.SetColor("_Tint", Color.Lerp(night, day, sun_intensity));
			RenderSettings.skybox.SetColor("_Color", Color.Lerp(night, day, sun_intensity));
		}
		// The 0.2 offset keeps fog and ambient 20% of the way toward the day colours at night;
		// Color.Lerp clamps t at 1.
		RenderSettings.fogColor = Color.Lerp(nightFog, dayFog, sun_intensity + 0.2f);
		RenderSettings.ambientLight = Color.Lerp(nightAmbient, dayAmbient, sun_intensity + 0.2f);
	}
}
