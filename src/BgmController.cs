/*
 * Keeps one background-music object alive across scene loads and lets callers mute it through
 * musicOn; any later duplicate destroys itself.
 */
using UnityEngine;

public class BgmController : MonoBehaviour
{
	public static BgmController instance;

	private AudioSource audioSource;

	private bool _musicOn = true;
	public bool musicOn
	{
		get
		{
			return _musicOn;
		}
		set
		{
			_musicOn = value;
			// Only the surviving instance fetches audioSource, so musicOn should be set through
			// instance.
			audioSource.mute = !value;
		}
	}

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
			audioSource = GetComponent<AudioSource>();
		}
		else if (instance != this)
		{
			Destroy(gameObject);
		}
	}

	// Update is called once per frame
	void Update ()
	{
	}
}
