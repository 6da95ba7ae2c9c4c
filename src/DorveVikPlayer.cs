/*
 * Loads every AudioClip under the Resources "Sounds" folder into a name-keyed dictionary at Awake
 * and exposes itself through a static Instance. One-shot sounds play on oneShotSoundsSource, and
 * one looped clip plays on loopSoundSource. Extra loops, keyed by a postfix, each get a child
 * GameObject with its own AudioSource. A delayed loop is held in fields and started from Update
 * when its countdown ends, while mute and volume calls reach both the listed sources and the
 * postfixed loop objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]

public class DorveVikPlayer : MonoBehaviour {

	public static DorveVikPlayer Instance;
	
	Dictionary<string, AudioClip> sounds = new Dictionary<string, AudioClip>();
	
	public AudioSource oneShotSoundsSource;
	public AudioSource loopSoundSource;					//играет то, что требует атмосферы, не больше 1 штуки
	
	public AudioSource[] sources;						//массив всех существующих источников
	
	/// <summary>
	/// Seconds left before delayedLoopClip starts; Update counts it down only while canStop is
	/// true.
	/// </summary>
	float delayedLoopPlay = 0;
	AudioClip delayedLoopClip = null;
	AudioClip delayedClip = null;
	
	SortedList<string, GameObject> loopObjectsList = new SortedList<string, GameObject> ();
	
	bool canStop = false;
	
	
	void Awake () {
		Instance = this;
		
		GetAllSounds ();
	}
	
	void Start () {
		
	}
	
	void Update () {
		if (delayedLoopPlay > 0 && canStop) { 
			delayedLoopPlay -= Time.deltaTime;
			
			// Example: PlayLoopSound(clip, 2) sets 2, and once the frames add up to 2 seconds the
			// clip starts on the main loop source with no postfix.
			if (delayedLoopPlay <= 0) {
				delayedLoopPlay = 0;
				PlayLoopSound (delayedLoopClip);
			}
		}
	}
	
	void GetAllSounds () {
		Object[] listOfFilePaths = Resources.LoadAll ("Sounds");
		
		if (listOfFilePaths.Length > 0) {
			// Each loaded asset is cast to AudioClip, and names must be unique because
			// Dictionary.Add throws on a repeated key.
			foreach (AudioClip clip in listOfFilePaths) {
				
				sounds.Add (clip.name, clip);
				
			}
		}
		
		else {
			Debug.LogWarning ("Can't find sounds in dir _assets/Resources/Sounds_!");
		}
	}
	
	public void PlaySound (AudioClip clip) {
		if (clip) {
			if (sounds.ContainsKey(clip.name)) {
				oneShotSoundsSource.PlayOneShot(sounds[clip.name]);
			}
			
			else {
				Debug.LogWarning ("Can't find audioclip with name : " + clip.name);
			}
		}
		
		else {
			Debug.LogWarning ("Audioclip not attached to script");
		}
	}
	
	public void PlayLoopSound (AudioClip clip, float delay = 0, string postfix = "") {
		if (clip) {
			if (sounds.ContainsKey(clip.name)) {
				if (delay == 0) {					
					if (postfix == string.Empty) { 
						// If the main loop is already playing, the call is ignored; call
						// StopLoopSound first to switch clips.
						if (!loopSoundSource.isPlaying) { 
							loopSoundSource.clip = clip;
							loopSoundSource.loop = true;
							loopSoundSource.Play ();
						}
					}
					
					else { 
						CreateLoopObject (clip, postfix);
					}
				}
				
				else {
					// Only one delayed loop is pending at a time, so a second delayed call
					// overwrites the first.
					delayedLoopPlay = delay;
					delayedLoopClip = clip;
					canStop = true;
				}
			
			}
			
			else {
				Debug.LogWarning ("Can't find audioclip with name : " + clip.name);
			}
		}
		
		else {
			Debug.LogWarning ("Audioclip not attached to script");
		}
	}
	
	void CreateLoopObject (AudioClip clip, string postfix) { //создает дополнительный AudioSource
		StopLoopSound (postfix);
		GameObject tempObj = new GameObject ();
		
		tempObj.transform.parent = transform;
		tempObj.AddComponent<AudioSource> ();
		
		tempObj.name = "LoopSoundObject_" + postfix;
		
		tempObj.GetComponent<AudioSource> ().clip = sounds[clip.name];
		tempObj.GetComponent<AudioSource> ().loop = true;
		// Copies the main source's mute so a loop created while muted stays silent.
		tempObj.GetComponent<AudioSource> ().mute = loopSoundSource.mute;
		tempObj.GetComponent<AudioSource> ().Play ();
		
		// A loop already playing under this postfix was stopped above, so the new one replaces it.
		loopObjectsList.Add (postfix, tempObj);
	}
	
	public void StopLoopSound (string postfix = "") {
		if (postfix == string.Empty) {
			loopSoundSource.Stop ();
			loopSoundSource.loop = false;
			loopSoundSource.clip = null;
			
			// Stopping the main loop also cancels a pending delayed loop.
			StopDelayedSound ();
		}
				
		else if (loopObjectsList.ContainsKey (postfix)) { 
			Destroy (loopObjectsList[postfix].gameObject);
			loopObjectsList.Remove (postfix);
		}
	}
	
	void StopDelayedSound () {
		if (canStop) {
			canStop = false;
			delayedLoopPlay = 0;
			delayedLoopClip = null;
		}
	}
	
	//громкость
	public void MuteSounds (bool flag) { //выключение, включение звуков
		foreach (AudioSource source in sources) {
			source.mute = flag;
		}
		foreach (GameObject obj in loopObjectsList.Values) {
			obj.GetComponent<AudioSource> ().mute = flag;
		}
		
		// NGUI's global UI sound volume follows the same mute flag.
		NGUITools.soundVolume = flag ? 0 : 1; 
	}
	
	public void SetLoopPitch (float value) {
		loopSoundSource.pitch = value; 
	}
	
	public void SetLoopVolume (float value) {
		loopSoundSource.volume = value;
		if (loopObjectsList.Count > 0) { 
			foreach (GameObject obj in loopObjectsList.Values) {
				obj.GetComponent<AudioSource> ().volume = value;
			}
		}
	}
	
}
