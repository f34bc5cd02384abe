/// <summary>
/// Enumerates achievement identifiers with explicit values 1 through 17, so each member keeps a
/// fixed integer regardless of order, and no member has the value 0.
/// </summary>
[System.Serializable]
public enum Achievements
{
    UI_achieve_epic1 = 1,
    UI_achieve_epic2 = 2,
    UI_achieve_epic3 = 3,
    UI_achieve_epic4 = 4,
    UI_achieve_epic5 = 5,
    UI_achieve_epic6 = 6,
    UI_achieve_epic7 = 7,
    UI_achieve_lvl1 = 8,
    UI_achieve_lvl8 = 9,
    UI_achieve_lvl38_generally = 10,
    UI_achieve_lvl38_full = 11,
    UI_achieve_lvl50_generally = 12,
    UI_achieve_lvl50_full = 13,
    UI_achieve_heist10_generally = 14,
    UI_achieve_heist10_full = 15,
    UI_achieve_hobs = 16,
    UI_achieve_noblecauses = 17,
}
