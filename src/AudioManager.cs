/*
 * Plays one-shot effects by spawning audioPrefab at a position with the given clip and pitch, then
 * destroying that copy when the clip ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
	private static AudioManager instance;
	public static AudioManager Instance { get { return instance; } }

	public GameObject audioPrefab;

	private void Start()
	{
		// Instance stays null until this Start runs.
		instance = this;
	}

	public void Play(AudioClip clip, Vector3 position, float pitch = 1f)
	{
		if (!AudioControl.soundOn) return;
		GameObject go = Instantiate(audioPrefab, position, Quaternion.identity);
		var source = go.GetComponent<AudioSource>();
		source.clip = clip;
		source.pitch = pitch;
		source.Play();
		StartCoroutine(CheckDeleted(source));
	}

	/// <summary>
	/// Polls every frame, so switching sound off through AudioControl cuts any playing effect short
	/// by destroying it.
	/// </summary>
	IEnumerator CheckDeleted(AudioSource source)
	{
		while (source.isPlaying && AudioControl.soundOn)
		{
			yield return null;
		}

		Destroy(source.gameObject);
	}
}
