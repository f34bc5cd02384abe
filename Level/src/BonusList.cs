/*
 * Serializable wrapper so Unity can store a list of bonuses as a field.
 */
using System.Collections.Generic;
using Belmera.Game.Bonuses;

[System.Serializable]
public class BonusList
{
    public List<Bonus> bonuses;
}
