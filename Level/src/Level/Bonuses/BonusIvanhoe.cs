/*
 * A bonus asset that adds a single serialized float modifier, exposed read-only through Modifier.
 */
using Belmera.Game.Bonuses;
using UnityEngine;

namespace Level.Bonuses
{
    [CreateAssetMenu(menuName = "CountryHeroes/Bonus/A good example is the best sermon")]
    public class BonusIvanhoe : Bonus
    {
        [SerializeField] private float modifier;
        public float Modifier => modifier;
    }
}
