/*
 * Plays one-shot effects through soundSource and looping music through musicSource, each gated by
 * its own preference. Every Play method goes through PlaySound, which reads the sound preference
 * on each call, so turning it off silences effects without stopping music. StartMusic checks the
 * music preference only when it starts. DuckSound changes only the music's volume, while pausing
 * affects both sources.
 */
using UnityEngine;
using MelbeTiaTools;

/// <summary>
/// Plays the game's sounds through one source and its music through another. Sounds follow the
/// sound preference and music the music preference.
/// </summary>
public class AudioManager : Singleton<AudioManager> {
	public AudioSource soundSource;
	public AudioSource musicSource;
	public float duckedMusicVolume = 0.3f;

	public AudioClip music;
	public AudioClip[] bubbleSounds;
	public AudioClip rocketSound;
	public AudioClip whaleSound;
	public AudioClip deathSound;
	public AudioClip waveSound;
	public AudioClip flagSound;
	public AudioClip miniSound;
	public AudioClip firework1Sound;
	public AudioClip firework2Sound;
	public AudioClip splashInSound;
	public AudioClip splashOutSound;

	/// <summary>
	/// Random.Range with ints leaves out the upper bound, so three clips give an index of 0, 1 or
	/// 2.
	/// </summary>
	public void PlayRandomBubbleSound() { PlaySound(bubbleSounds[Random.Range(0, bubbleSounds.Length)]); }
	public void PlayRocketSound() { PlaySound(rocketSound); }
	public void PlayWhaleSound() { PlaySound(whaleSound); }
	public void PlayDeathSound() { PlaySound(deathSound); }
	public void PlayWaveSound() { PlaySound(waveSound); }
	public void PlayFlagSound() { PlaySound(flagSound); }
	public void PlayMini() { PlaySound(miniSound); }
	public void PlayFirework1() { PlaySound(firework1Sound); }
	public void PlayFirework2() { PlaySound(firework2Sound); }
	public void PlaySplashInSound() { PlaySound(splashInSound); }
	public void PlaySplashOutSound() { PlaySound(splashOutSound); }

	void PlaySound(AudioClip clip) {
		// A missing preference counts as on, so sounds play on a first run.
		if (GameDataManager.GetBoolPreference(GameDataManager.SOUND_ON_PREF, true)) {
			soundSource.PlayOneShot(clip);
		}
	}

	public void StartMusic() {
		if (GameDataManager.GetBoolPreference(GameDataManager.MUSIC_ON_PREF, true)) {
			musicSource.clip = music;
			musicSource.loop = true;
			musicSource.Play();
		}
	}

	/// <summary>
	/// Lowers the music, or brings it back to full volume.
	/// </summary>
	public void DuckSound(bool duck) {
		// Ducking sets duckedMusicVolume, 0.3 by default. Unducking sets 1, not whatever the
		// volume was before ducking.
		musicSource.volume = duck ? duckedMusicVolume : 1f;
	}

	public void PauseSoundAndMusic() {
		soundSource.Pause();
		musicSource.Pause();
	}

	public void UnPauseSoundAndMusic() {
		soundSource.UnPause();
		musicSource.UnPause();
	}
}
