using UnityEngine;

namespace Beldero.Utils
{
    public static class Anim
    {
        /// <summary>
        /// Plays the clip of the target's Animation at the speed (backwards when reverse), from its start (its end when
        /// reverse) when rewind, and the sound, if any, at the volume.
        /// </summary>
        public static void PlayWithSound(GameObject target, string clipName, float speed, bool reverse, WrapMode wrapMode, float volume, AudioClip sound, bool rewind)
        {
            var anim = target.GetComponent<Animation>();
            var state = anim != null ? anim[clipName] : null;
            if (state != null)
            {
                state.speed = reverse ? -speed : speed;
                state.wrapMode = wrapMode;
                if (rewind)
                {
                    state.time = reverse ? state.length : 0f;
                }
                anim.Play(clipName);
            }
            if (sound != null)
            {
                var source = target.GetComponent<AudioSource>();
                if (source == null)
                {
                    source = target.AddComponent<AudioSource>();
                }
                source.volume = volume;
                source.PlayOneShot(sound);
            }
        }
    }
}
