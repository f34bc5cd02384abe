// Stand-in for UnityEngine (not the real engine): an AudioSource that records what it played and at what volume.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [System.NonSerialized] private float _playStart;
        [System.NonSerialized] private bool _playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        /// <summary>Stand-in only: every clip started here (Play and PlayOneShot), with the volume it was started at.</summary>
        [System.NonSerialized] public readonly List<(AudioClip Clip, float Volume)> Played = new List<(AudioClip, float)>();

        /// <summary>True from Play until Stop or, unless looping, until the clip's length has passed in real time.</summary>
        public bool isPlaying => _playing && clip != null && (loop || Time.unscaledTime - _playStart < clip.length);

        public void Play()
        {
            // As the engine does, a disabled source or one without a clip plays nothing.
            if (!isActiveAndEnabled || clip == null)
            {
                return;
            }
            _playing = true;
            _playStart = Time.unscaledTime;
            Played.Add((clip, volume));
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (isActiveAndEnabled && clip != null)
            {
                Played.Add((clip, volume * volumeScale));
            }
        }

        public void Stop() => _playing = false;
    }
}
