/*
 * Holds one audio clip as an asset, set in the inspector and read through Clip.
 */
using UnityEngine;

namespace Belmera.Common.Audio
{
    /// <summary>
    /// A sound asset.
    /// </summary>
    [CreateAssetMenu(menuName = "Belmera/Audio data", fileName = "AudioData")]
    public class AudioData : ScriptableObject
    {
        [SerializeField] private AudioClip _clip;

        public AudioClip Clip => _clip;
    }
}
