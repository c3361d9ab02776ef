/*
 * Runs a looping day clock in currentTime from 0 to 1 and, each frame, turns it into sun angle,
 * sun intensity, ambient colour, a skybox material and a DayState label. Update applies the
 * lighting before advancing the clock, so the lighting lags the clock by one frame. Lamps on
 * tagged players and switchable lights are switched by a coroutine when the clock crosses 0.22 or
 * 0.78, and AreLightsOn stops that coroutine from restarting every frame. QuickLightCheck sets the
 * lamps at once for the current time, without that gradual switching.
 */
using System;
using System.Collections;
using UnityEngine;

public class DayAndNightControl : MonoBehaviour
{
	/// <summary>
	/// Fixed yaw in degrees of the directional light; only its pitch follows the clock.
	/// </summary>
	public float yrotation = 130f;

	private Mesh mesh;

	public Material nightsky;

	public Material morningsky;

	public Material daysky;

	public Material eveningsky;

	public Material sunsetsky;

	/// <summary>
	/// Real seconds for currentTime to go from 0 to 1 when timeMultiplier is 1; it must not be
	/// zero.
	/// </summary>
	public float SecondsInAFullDay = 120f;

	[HideInInspector]
	public float timeMultiplier = 1f;

	public int currentDay;

	public string DayState;

	public Light directionalLight;

	[Range(0f, 1f)]
	public float currentTime;

	private Color daycolour;

	private Color nightcolour = new Color(0.1f, 0.1f, 0.1f, 1f);

	private float lightIntensity;

	private GameObject lighthouseShade;

	private bool AreLightsOn;

	private Skybox _skybox;

	private void Awake()
	{
		// Needs a main camera with a Skybox component, because CheckTimeOfDay writes to it every
		// frame.
		this._skybox = Camera.main.GetComponent<Skybox>();
	}

	private void Start()
	{
		// The intensity and ambient colour present at start are taken as full-day values, and
		// UpdateLight scales and blends from them, so they must be read before its first run.
		this.lightIntensity = this.directionalLight.intensity;
		this.daycolour = RenderSettings.ambientLight;
		this.lighthouseShade = GameObject.FindGameObjectWithTag("Lightshade");
	}

	public void QuickLightCheck()
	{
		// This night window is narrower than the one Update uses, which is anything outside 0.22
		// to 0.78.
		if (this.currentTime < 0.25f || this.currentTime > 0.8f)
		{
			this.lightsOnQuick();
			this.AreLightsOn = true;
		}
		else
		{
			this.lighthouseShade.SetActive(false);
		}
	}

	private void lightsOnQuick()
	{
		foreach (Light light in FindObjectsOfType(typeof(Light)))
		{
			if (light.type != LightType.Directional)
			{
				light.enabled = true;
			}
		}
		this.lighthouseShade.SetActive(true);
	}

	private void Update()
	{
		this.UpdateLight();
		this.CheckTimeOfDay();
		// With 120 seconds per day at 60 frames per second, this adds about 0.00014 per frame.
		this.currentTime += Time.deltaTime / this.SecondsInAFullDay * this.timeMultiplier;
		if (this.currentTime >= 1f)
		{
			// Any overshoot past 1 is dropped rather than carried into the next day.
			this.currentTime = 0f;
			this.currentDay++;
		}
		if (this.currentTime >= 0.22f && this.currentTime <= 0.78f)
		{
			if (this.AreLightsOn)
			{
				print("turn lights off");
				this.AreLightsOn = false;
				base.StartCoroutine(this.enablelights(false));
			}
		}
		else if (!this.AreLightsOn)
		{
			this.AreLightsOn = true;
			base.StartCoroutine(this.enablelights(true));
		}
	}

	private void UpdateLight()
	{
		// Pitch is 0 at 0.17 and about 180 at 0.83; at 0.5 it is 0.33 times 273, about 90, so the
		// light points straight down.
		this.directionalLight.transform.rotation = Quaternion.Euler((this.currentTime - 0.17f) * 273f, this.yrotation, 0f);
		float daylight = 1f;
		if (this.currentTime <= 0.17f || this.currentTime >= 0.83f)
		{
			daylight = 0f;
		}
		else if (this.currentTime <= 0.3f)
		{
			// Ramps up over a tenth of a day: 0.2 gives 0.3, and the value is full from 0.27.
			daylight = Mathf.Clamp01((this.currentTime - 0.17f) * 10f);
		}
		else if (this.currentTime >= 0.73f)
		{
			// Ramps down: 0.78 gives 0.5, and the value reaches 0 at 0.83.
			daylight = Mathf.Clamp01(1f - (this.currentTime - 0.73f) * 10f);
		}
		this.directionalLight.intensity = this.lightIntensity * daylight;
		RenderSettings.ambientLight = Color.Lerp(this.nightcolour, this.daycolour, daylight);
	}

	private void CheckTimeOfDay()
	{
		if (this.currentTime > 0.17f && this.currentTime <= 0.25f)
		{
			this.DayState = "Morning";
			if (this._skybox.material != this.morningsky)
			{
				this._skybox.material = this.morningsky;
			}
		}
		if (this.currentTime > 0.25f && this.currentTime <= 0.62f)
		{
			this.DayState = "Noon";
			if (this._skybox.material != this.daysky)
			{
				this._skybox.material = this.daysky;
			}
		}
		if (this.currentTime > 0.62f && this.currentTime <= 0.73f)
		{
			this.DayState = "Evening";
			if (this._skybox.material != this.eveningsky)
			{
				this._skybox.material = this.eveningsky;
			}
		}
		if (this.currentTime > 0.73f && this.currentTime <= 0.83f)
		{
			this.DayState = "Sunset";
			if (this._skybox.material != this.sunsetsky)
			{
				this._skybox.material = this.sunsetsky;
			}
		}
		// Also catches values below 0.17; exactly 0.17 matches no band, so the previous state and
		// skybox are kept.
		if ((this.currentTime > 0.83f && this.currentTime <= 1f) || (this.currentTime < 0.17f || this.currentTime > 1f))
		{
			this.DayState = "Night";
			if (this._skybox.material != this.nightsky)
			{
				this._skybox.material = this.nightsky;
			}
		}
	}

	private IEnumerator enablelights(bool lightson)
	{
		GameObject[] playersInGame = GameObject.FindGameObjectsWithTag("Player");
		foreach (GameObject player in playersInGame)
		{
			foreach (Light l in player.GetComponentsInChildren<Light>())
			{
				l.enabled = lightson;
			}
			// Waits one second after each player, so lamps switch one player at a time.
			yield return new WaitForSeconds(1f);
		}
		GameObject[] lightswitches = GameObject.FindGameObjectsWithTag("SwitchableLight");
		foreach (GameObject lightthing in lightswitches)
		{
			foreach (Light l2 in lightthing.GetComponentsInChildren<Light>())
			{
				l2.enabled = lightson;
			}
			// The object with this name also toggles the lighthouse shade and skips the pause;
			// every other light object waits 0.1 seconds.
			if (lightthing.name == "AgeOfSails-Lighthouse-Low")
			{
				this.lighthouseShade.SetActive(lightson);
			}
			else
			{
				yield return new WaitForSeconds(0.1f);
			}
		}
	}
}
