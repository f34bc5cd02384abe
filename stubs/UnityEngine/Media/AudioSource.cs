// Stand-in for UnityEngine (not the real engine): an AudioSource that records what it played and at what volume.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1f;

        /// <summary>Stand-in only: every clip played here, with the volume it was played at.</summary>
        [System.NonSerialized] public readonly List<(AudioClip Clip, float Volume)> Played = new List<(AudioClip, float)>();

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            // As the engine does, a disabled source plays nothing.
            if (isActiveAndEnabled && clip != null)
            {
                Played.Add((clip, volume * volumeScale));
            }
        }
    }
}
