/*
 * A bonus asset type with no members of its own; being a distinct Bonus subtype is all it adds.
 */
using Belmera.Game.Bonuses;
using UnityEngine;

namespace Level.Bonuses
{
    [CreateAssetMenu(menuName = "CountryHeroes/ReduceBonusCooldownBonus", fileName = "ReduceBonusCooldownBonus")]
    public class ReduceBonusCooldownBonus : Bonus
    {
    }
}
