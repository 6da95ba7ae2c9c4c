/*
 * Exposes a shared array of sound clips through static I.
 */
using UnityEngine;

public class AudioClips : MonoBehaviour {


	public static AudioClips I;
	public AudioClip[]   sounds;


	void Awake () {
		I = this;



	}
	
	
}
