/*
 * Lazily created singleton that plays background music on its own looping AudioSource and plays
 * effects through NGUITools. The music and sound switches are saved to KeyValue as 1 or 0 and read
 * back with a default of 1, so both start on. Changing the music switch starts or stops the music,
 * and changing the sound switch updates NGUITools and raises signalOnSoundChanged. playEffectOnce
 * throttles repeats of a clip by name.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	private const string SOUND_STATE = "st_sound";
	private const string MUSIC_STATE = "st_music";

	private AudioSource musicSource;
	private bool _is_music_on;
	private bool _is_sound_on;
	
	private static SoundManager _instance;
	
	private Dictionary<string, float> LastPlayed = new Dictionary<string, float>();

	public SignalVoid signalOnSoundChanged = new SignalVoid();

	private bool _isMusicOn
	{
		get
		{
			return _is_music_on;
		}

		set
		{
			// The setters act only on a real change, so setting the current value neither writes
			// storage nor fires the signal.
			if (_is_music_on != value)
			{
				_is_music_on = value;
				KeyValue.writeInt(MUSIC_STATE, _is_music_on ? 1 : 0);

				if (_is_music_on)
				{
					turnOnMusic();
				}
				else
				{
					turnOffMusic();
				}
			}
		}
	}

	private bool _isSoundOn
	{
		get
		{
			return _is_sound_on;
		}
		
		set
		{
			if (_is_sound_on != value)
			{
				_is_sound_on = value;
				KeyValue.writeInt(SOUND_STATE, _is_sound_on ? 1 : 0);
				NGUITools.isSoundOn = value;
				signalOnSoundChanged.Invoke();
			}
		}
	}

	private bool shouldPlay(AudioClip clip, int miliseconds)
	{
		string name = clip.name;
		// The gap is measured from the last time this clip name actually played. Example: with 200
		// ms, plays at 10.0 s and 10.15 s give a delta of 0.15, not above 0.2, so the second is
		// skipped and 10.0 stays the stored time.
		float minTime = miliseconds * 0.001f;
		
		float currentTime = Time.realtimeSinceStartup;
		float lastTime = 0;
		if (LastPlayed.ContainsKey(name))
		{
			lastTime = LastPlayed[name];
		}
		
		float delta = currentTime - lastTime;
		if (delta > minTime)
		{
			LastPlayed[name] = currentTime;
			return true;
		}
		return false;
	}

	public static bool isMusicOn
	{
		get
		{
			return Instance._isMusicOn;
		}
		set
		{
			Instance._isMusicOn = value;
		}
	}

	public static bool isSoundOn
	{
		get
		{
			return Instance._isSoundOn;
		}
		set
		{
			Instance._isSoundOn = value;
		}
	}

	private void _playBackgroundMusic(AudioClip clip)
	{
		// A clip with the same name as the current one is left alone, so re-requesting the same
		// track does not restart it.
		if (musicSource.clip == null || musicSource.clip.name != clip.name)
		{
			musicSource.clip = clip;
			if (_isMusicOn)
			{
				turnOnMusic();
			}
		}
	}
	
	private void _playEffect(AudioClip clip)
	{
		if (_isSoundOn)
		{
			NGUITools.PlaySound(clip);
		}
	}
	
	private void _playEffectOnce(AudioClip clip, int miliseconds)
	{
		if (_isSoundOn && shouldPlay(clip, miliseconds))
		{
			NGUITools.PlaySound(clip);
		}
	}
	
	public static void playBackgroundMusic(AudioClip clip)
	{
		Instance._playBackgroundMusic(clip);
	}
	
	public static void playEffect(AudioClip clip)
	{
		Instance._playEffect(clip);
	}

	public static void playEffectOnce(AudioClip clip, int miliseconds)
	{
		Instance._playEffectOnce(clip, miliseconds);
	}
	
	private void turnOnMusic()
	{
		if (musicSource.isPlaying == false && musicSource.clip != null)
		{
			musicSource.Play();
		}
	}
	
	private void turnOffMusic()
	{
		musicSource.Stop();
	}

	private void init()
	{
		musicSource = gameObject.AddComponent<AudioSource>();
		musicSource.loop = true;
		
		// Fields are set directly rather than through the properties, so startup writes nothing
		// back to storage and does not start music.
		_is_music_on = KeyValue.readInt(MUSIC_STATE, 1) > 0;
		_is_sound_on = KeyValue.readInt(SOUND_STATE, 1) > 0;
		NGUITools.isSoundOn = _is_sound_on;
	}
	
	public void onLaunch()
	{
	}

	public static SoundManager Instance
	{
		get
		{
			// The first access creates a persistent GameObject that survives scene loads, adds
			// this component and runs init.
			if (_instance == null)
			{
				var obj = new GameObject("[SoundManager]");
				_instance = obj.AddComponent<SoundManager>();
				_instance.init();
				DontDestroyOnLoad(obj);
			}
			return _instance;
		}
	}
}
