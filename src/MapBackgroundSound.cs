/*
 * Plays each clip in sounds on its own looping AudioSource while global sound is on, and pauses
 * them all when it turns off. Sources are created the first time sound turns on. It follows
 * SoundManager's change signal from Start until the component is disabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapBackgroundSound : MonoBehaviour {
	public List<AudioClip> sounds;

	private bool is_playing;
	private List<AudioSource> sources = new List<AudioSource>();
	
	void Start() {
		SoundManager.Instance.signalOnSoundChanged.AddListener(onSoundChanged);
		onSoundChanged();
	}
	private void OnDisable() {
		SoundManager.Instance.signalOnSoundChanged.RemoveListener(onSoundChanged);
	}
	
	private void onSoundChanged() {
		setSoundOn(SoundManager.isSoundOn);
	}
	private void createSources() {
		// Creates sources only for clips that do not have one yet; the new source's index equals
		// the current count.
		while(sources.Count < sounds.Count) {
			int idx = sources.Count;
			AudioSource s = gameObject.AddComponent<AudioSource>();
			sources.Add(s);
			s.loop = true;
			s.clip = sounds[idx];
		}
	}
	private void setSoundOn(bool val) {
		// Acts only on a change; is_playing starts false, so starting with sound off does nothing.
		if (val != is_playing) {
			is_playing = val;
			if (!is_playing) {
				foreach(AudioSource s in sources) {
					s.Pause();
				}
			} else {
				createSources();
				foreach(AudioSource s in sources) {
					s.Play();
				}
			}
		}
	}
}
