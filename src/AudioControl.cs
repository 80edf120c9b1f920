/*
 * Keeps the music and sound-effect switches in static flags, so they survive scene loads, and
 * shows a "disabled" marker for each switch that is off.
 */
using UnityEngine;

public class AudioControl : MonoBehaviour
{
	public static bool BGMon = true;
	public static bool soundOn = true;

	public GameObject bgmDisabled;
	public GameObject soundDisabled;
	private void Start()
	{
		// Start only ever activates the markers, so when a flag is on, the marker keeps whatever
		// state the scene gave it.
		if (!BGMon)
		{
			bgmDisabled.SetActive(true);
		}

		if (!soundOn)
		{
			soundDisabled.SetActive(true);
		}
	}

	public void ToggleBGM()
	{
		if (BGMon)
		{
			BGM.Instance.TurnOff();
			BGMon = false;
			bgmDisabled.SetActive(true);
		}
		else
		{
			BGM.Instance.TurnOn();
			BGMon = true;
			bgmDisabled.SetActive(false);
		}		
	}

	public void ToggleSound()
	{
		if (soundOn)
		{
			soundOn = false;
			soundDisabled.SetActive(true);
		}
		else
		{
			soundOn = true;
			soundDisabled.SetActive(false);
		}
	}
}
