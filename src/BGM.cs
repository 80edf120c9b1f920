/*
 * Keeps one background-music player alive across scene loads: the first copy to start persists and
 * becomes Instance, and later copies destroy themselves.
 */
using UnityEngine;

public class BGM : MonoBehaviour
{
	private static BGM instance;
	public static BGM Instance { get { return instance; } }

	public static bool created = false;
	public AudioSource audioSource;

	private void Start()
	{
        if (created)
        {
            Destroy(this.gameObject);
            return;
        }

        DontDestroyOnLoad(this.gameObject);
        created = true;
        instance = this;

        audioSource = GetComponent<AudioSource>();
	}

	public void TurnOff()
	{
		audioSource.Stop();
	}

	public void TurnOn()
	{
		audioSource.Play();
	}
}
