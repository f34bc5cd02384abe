using UnityEngine;

namespace Belmera.Game.LevelObject.Components.AudioComponent
{
    /// <summary>
    /// The audio source an object's sounds play on.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class AudioComponent : MonoBehaviour
    {
        public AudioSource AudioSource => GetComponent<AudioSource>();
    }
}
