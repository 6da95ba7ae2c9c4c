/*
 * Keeps a static reference to the most recently awakened instance and plays audio through two
 * sources: one-shot clips on oneShotSource and a single repeating clip on loopSource. SwitchSounds
 * mutes or unmutes both sources and NGUI's volume together.
 */
using UnityEngine;
public class AudioManager : MonoBehaviour
{
	public static AudioManager I;
	public AudioSource loopSource;
	public AudioSource oneShotSource;
	public Sprite[] sprites;
	public UIButton button;
	public bool enabled = true;
	private void Awake()
	{
		I = this;
	}

	public void SwitchSounds() {
		enabled = !enabled;
		NGUITools.soundVolume = enabled ? 1 : 0;
		loopSource.mute = !enabled;
		oneShotSource.mute = !enabled;
		if (enabled)
		{
			// sprites[0] marks sound on and sprites[1] marks muted, so the array needs at least
			// two entries.
			button.normalSprite2D = sprites[0];
		}
		else
		{
			button.normalSprite2D = sprites[1];
		}
	}

	public void PlaySound(AudioClip clip) {oneShotSource.PlayOneShot(clip);}
	public void StopSound() {oneShotSource.Stop();}
	public void PlayLoopSound(AudioClip clip) {
		// Stopping first keeps a single looping clip playing at a time.
		loopSource.Stop();
		loopSource.clip = clip;
		loopSource.loop = true;
		loopSource.Play();
	}
	public void StopLoopSound() {loopSource.Stop();}
}
