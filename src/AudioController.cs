/*
 * Keeps one shared sound registry. Awake builds an AudioSource for each clip listed in the
 * inspector, and the static Play, Stop, Get and Fade methods find those sources by name through
 * the _instance that Awake sets, so they work only after that Awake has run. The mute flag is kept
 * in PlayerPrefs as "YES" or "NO". It blocks Play, forces fades to end at zero, and decides which
 * of the two mute buttons is visible.
 */
using System;
using UnityEngine;

public class AudioController : MonoBehaviour {

	public static AudioController _instance;

	public GameObject buttonMuted;
	public GameObject buttonUnmuted;

	[Serializable]
	public class AudioObject
	{
		public string name;
		public AudioClip clip;
		public bool loop;
		[HideInInspector]
		public AudioSource audioSource;
	}

	public AudioObject[] audioObjects;

	bool muted;

	void Awake () {
		_instance = this;

		muted = PlayerPrefs.GetString("muted", "NO") == "YES";

		// All sources live on this one separate GameObject, together with the single
		// AudioListener.
		GameObject audioObject = new GameObject("-audiocontroller");
		audioObject.AddComponent<AudioListener>();

		for (int i=0; i<audioObjects.Length; i++){
			audioObjects[i].audioSource = audioObject.AddComponent<AudioSource>();
			audioObjects[i].audioSource.clip = audioObjects[i].clip;
			audioObjects[i].audioSource.loop = audioObjects[i].loop;
			// Sources start silent, so sounds begin only through Play or ToggleMute.
			audioObjects[i].audioSource.playOnAwake = false;
		}

		ApplyMuteState();
	}

	void Start(){
	}

	public static AudioSource Play(string name){
		AudioSource audioSource = Get(name);
		if (!_instance.muted){
			audioSource.Play();
		}
		return audioSource;
	}

	public static AudioSource Stop(string name){
		AudioSource audioSource = Get(name);
		audioSource.Stop();
		return audioSource;
	}

	public static AudioSource Get(string name){
		// This is a linear search by name. When names repeat, the first matching entry wins, and
		// an unknown name returns null.
		foreach (AudioObject audioObject in _instance.audioObjects){
			if (audioObject.name == name){
				return audioObject.audioSource;
			}
		}
		return null;
	}

	public static void Fade(string name, float duration, float volumeFrom, float volumeTo){
		AudioController me = AudioController._instance;
		// When muted, the fade still runs but ends at zero instead of at volumeTo.
		if (me.muted){
			volumeTo = 0f;
		}
		AudioSource audioSource = AudioController.Get(name);
		// The tween is attached to the controller's own GameObject, so StopAllFades can cancel
		// every fade at once. Each update sets both volume and pitch to the same value, so a fade
		// from 1 to 0 also lowers the pitch.
		LeanTween.value(me.gameObject, volumeFrom, volumeTo, duration).setOnUpdate((float volume) => {
			audioSource.volume = volume;
			audioSource.pitch = volume;
		});
	}

	public static void StopAllFades(){
		LeanTween.cancel(_instance.gameObject);
	}

	public void ToggleMute(){
		muted = !muted;
		PlayerPrefs.SetString("muted", muted ? "YES" : "NO");
		ApplyMuteState();

		if (muted){
			foreach (AudioObject audioObject in _instance.audioObjects){
				audioObject.audioSource.Stop();
			}
		} else {
			// Unmuting restarts both tracks, and their current volumes decide which one is heard.
			AudioController.Get("menu").Play();
			AudioController.Get("game").Play();
		}
	}

	void ApplyMuteState(){
		buttonMuted.SetActive(muted);
		buttonUnmuted.SetActive(!muted);
	}

	public static void TapticLight(){
		Debug.Log("TapticLight");
	}

	public static void TapticMedium(){
		Debug.Log("TapticMedium");
	}
}
