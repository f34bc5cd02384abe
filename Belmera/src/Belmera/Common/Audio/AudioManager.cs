using Belmera.Game.LevelObject.Components.AudioComponent;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Common.Audio
{
    /// <summary>
    /// Plays sounds at the sound volume, on the given component's source or on its own, and keeps
    /// the music source at the music volume.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class AudioManager : ApplicationSingleton<AudioManager>
    {
        [SerializeField] private AudioSource _musicSource;
        [SerializeField, Range(0f, 1f)] private float _soundVolume = 1f;

        private AudioSource _soundSource;

        protected override void Init()
        {
            _soundSource = GetComponent<AudioSource>();
            if (_soundSource == null)
            {
                _soundSource = gameObject.AddComponent<AudioSource>();
            }
        }

        /// <summary>
        /// Null data plays nothing; a null source plays on the manager's own source.
        /// </summary>
        public void PlaySound(AudioComponent source, AudioData data)
        {
            if (data == null || data.Clip == null)
            {
                return;
            }
            (source != null ? source.AudioSource : _soundSource).PlayOneShot(data.Clip, _soundVolume);
        }

        public void SetSoundVolume(float volume)
        {
            _soundVolume = volume;
        }

        public void SetMusicVolume(float volume)
        {
            if (_musicSource != null)
            {
                _musicSource.volume = volume;
            }
        }
    }
}
