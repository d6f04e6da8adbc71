/*
 * Plays sound through three AudioSources that Awake adds to this object: one for effects, one for
 * music and one for the weather loop. The first instance's Start claims the static instance, keeps
 * the object across scene loads, restores the saved music mute and starts the main music looping;
 * any later copy destroys itself. Effects play as one-shots and are skipped while the effects are
 * muted, and muting the effects also mutes the weather loop. Music mute touches only the music
 * source. Pitch changes run as a coroutine over real time, and a new change replaces any change
 * still running.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Game-wide sound: effects, music and the weather loop, kept across scenes. Effects are skipped
/// while muted; the weather loop follows the effects' mute.
/// </summary>
public class SuperManagerAudio : MonoBehaviour
{
	public AudioClip buttonOrbClick;
	public AudioClip buttonStoneClick;
	public AudioClip mainMusic;
	public AudioClip gameOverMusic;
	public AudioClip rainSFX;
	public AudioClip blizzSFX;

	AudioSource sfxSource;
	AudioSource musicSource;
	AudioSource weatherSource;

	bool isSFXmute;

	static SuperManagerAudio _instance;

	public static SuperManagerAudio instance
	{
		get{ return _instance; }
	}

	public bool xIsSFXmute
	{
		get{ return isSFXmute; }
	}

	public void playSFX(AudioClip clip)
	{
		// Muting is read from the flag, not the source, so muted effects are never queued at all.
		if (!isSFXmute)
			sfxSource.PlayOneShot(clip);
	}

	public void playButtonOrbClick()
	{
		playSFX(buttonOrbClick);
	}

	public void playButtonStoneClick()
	{
		playSFX(buttonStoneClick);
	}

	public void toggleSFX(bool mute)
	{
		isSFXmute = mute;
		weatherSource.mute = mute;
	}

	public void toggleMusic(bool mute)
	{
		musicSource.mute = mute;
	}

	public void stopMusic()
	{
		musicSource.Stop();
	}

	public void playMainMusic(float delay)
	{
		playMusic(mainMusic, true, delay);
	}

	public void playGameOverMusic(float delay)
	{
		playMusic(gameOverMusic, false, delay);
	}

	void playMusic(AudioClip clip, bool isLoop, float delay)
	{
		musicSource.clip = clip;
		musicSource.loop = isLoop;
		// Setting the clip restarts the source, so a new track replaces the one playing, after the
		// delay in seconds.
		musicSource.PlayDelayed(delay);
	}

	/// <summary>
	/// Moves the music's pitch over real time, so it also runs while the time scale is slowed.
	/// </summary>
	public void changePitch(float from, float to, float time)
	{
		// Stops any pitch change still running, so the latest call alone sets the pitch.
		StopAllCoroutines();
		StartCoroutine(processChangePitch(from, to, time));
	}

	IEnumerator processChangePitch(float from, float to, float time)
	{
		float startTime = Time.realtimeSinceStartup;
		float elapsed = 0.0f;

		while (elapsed < time)
		{
			// From 1 to 0.5 over 2 seconds, one second in gives 1 + (0.5 - 1) × 0.5 = 0.75.
			musicSource.pitch = from + (to - from) * (elapsed / time);
			yield return null;
			elapsed = Time.realtimeSinceStartup - startTime;
		}

		// The loop ends before elapsed equals time, so this sets the exact target. With a time of
		// zero or less the loop is skipped and the pitch jumps straight to it.
		musicSource.pitch = to;
	}

	public void stopWeatherSFX()
	{
		weatherSource.Stop();
	}

	public void playRainSFX()
	{
		playWeather(rainSFX);
	}

	public void playBlizzSFX()
	{
		playWeather(blizzSFX);
	}

	void playWeather(AudioClip clip)
	{
		weatherSource.clip = clip;
		weatherSource.loop = true;
		weatherSource.Play();
	}

	void Awake()
	{
		sfxSource = gameObject.AddComponent<AudioSource>();
		musicSource = gameObject.AddComponent<AudioSource>();
		weatherSource = gameObject.AddComponent<AudioSource>();
	}

	void Start()
	{
		if (_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(gameObject);
			// A saved value of 1 means muted.
			toggleMusic(PlayerPrefs.GetInt(MyStringKey.save_isMusicMute, 0) == 1);
			playMainMusic(0.0f);
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
