using UnityEngine;
using System.Collections;

/// <summary>
/// Volume fades, run as coroutines.
/// </summary>
public static class AudioFade {

	// Starts the source at 0 and raises it to volume over seconds.
	public static IEnumerator FadeIn(AudioSource source, float seconds, float volume)
	{
		source.volume = 0f;
		source.Play ();
		while (source.volume < volume) {
			source.volume += volume * Time.deltaTime / seconds;
			yield return null;
		}
		source.volume = volume;
	}

	// Lowers the source to 0 over seconds, then stops it.
	public static IEnumerator FadeOut(AudioSource source, float seconds)
	{
		float startVolume = source.volume;
		while (source.volume > 0f) {
			source.volume -= startVolume * Time.deltaTime / seconds;
			yield return null;
		}
		source.volume = 0f;
		source.Stop ();
	}
}
