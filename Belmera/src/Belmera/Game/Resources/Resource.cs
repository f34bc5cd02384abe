using UnityEngine;

namespace Belmera.Game.Resources
{
    /// <summary>
    /// A resource asset, named by its asset name. A persistent one is kept in the player profile, the
    /// others by the running level.
    /// </summary>
    [CreateAssetMenu(menuName = "Belmera/Resource", fileName = "Resource")]
    public class Resource : ScriptableObject
    {
        [SerializeField] private bool _persistent;
        [SerializeField] private Sprite[] _sprite = new Sprite[0];

        public bool Persistent => _persistent;

        public Sprite[] Sprite => _sprite;
    }
}
