/*
 * Coroutines that fade an AudioSource linearly to silence and then stop it, or start it and raise
 * it to full volume, over fadeDuration seconds; they run through StartCoroutine.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Utils
{
    public static class AudioClipExtensions
    {
        public static IEnumerator FadeOut(this AudioSource source, float fadeDuration = 1.5f)
        {
            if (source == null || !source.isPlaying)
                yield break;

            // A source already at zero volume is stopped right away, with no fade.
            if (source.volume == 0)
            {
                Debug.LogWarning(source.gameObject.name + " stopped");
                source.Stop();
                yield break;
            }

            var time = 0f;
            // The fade always starts from full volume, whatever the volume was before; e.g. with
            // the default 1.5 s, after 0.75 s the volume is 1 - 0.75/1.5 = 0.5.
            source.volume = 1;
            while (time < fadeDuration)
            {
                yield return null;

                time += Time.deltaTime;
                source.volume = 1 - time/fadeDuration;
            }

            // Forces the final value, as the loop ends on whatever volume the last frame's time
            // produced.
            source.volume = 0;

            Debug.LogWarning(source.gameObject.name + " stopped");
            source.Stop();
        }

        public static IEnumerator FadeIn(this AudioSource source, float fadeDuration = 1.5f)
        {
            // Only a source that is not playing is faded in; one already playing is left alone.
            if (source == null || source.isPlaying)
                yield break;

            // At full volume the source just starts, with no fade.
            if (source.volume == 1)
            {
                source.Play();
                yield break;
            }

            var time = 0f;
            source.volume = 0;
            source.Play();

            Debug.LogWarning("Player: FadeIn");
            while (time < fadeDuration)
            {
                yield return null;

                time += Time.deltaTime;
                source.volume = time/fadeDuration;
            }

            source.volume = 1;
        }
    }
}
