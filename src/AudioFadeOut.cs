/*
 * Coroutine that lowers an AudioSource's volume in equal steps until it reaches zero over roughly
 * FadeTime seconds, then stops the source and restores its starting volume.
 */
using UnityEngine;
using System.Collections;

public static class AudioFadeOut
{
    public static IEnumerator FadeOut (AudioSource audioSource, float FadeTime) {
	float startVolume = audioSource.volume;

	while (audioSource.volume > 0) {
	    audioSource.volume -= startVolume * Time.deltaTime / FadeTime;

	    yield return null;
	}
        audioSource.Stop ();
	audioSource.volume = startVolume;
    }
}
