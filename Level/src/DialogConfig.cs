/*
 * Asset holding one dialog setup: an activation setting, a level number kept as a string, and a
 * DialogsSet. DialogsSet groups a background choice, four hero slots and a list of dialog maps.
 * Each is exposed through read-only properties, so the values come only from the serialized asset.
 */
using Level.Dialogs;
using Belmera.Common.Localization;
using Belmera.Utils.Singleton;
using UnityEngine;

[CreateAssetMenu(menuName = "CountryHeroes/DialogConfig")]
public class DialogConfig : ScriptableObject
{
    [SerializeField]
    private Activate activate;

    public Activate Activate => activate;

    [SerializeField]
    private string levelNum;

    public string LevelNum => levelNum;

    [SerializeField]
    private DialogsSet dialogSet;

    public DialogsSet DialogSet => dialogSet;
}

[System.Serializable]
    public class DialogsSet
{
    /// <summary>
    /// Background choice with explicit values 0 and 1, so the serialized data stores these numbers.
    /// </summary>
    public enum Backs
    {
        BACK_1 = 0,
        BACK_2 = 1,
    }
    [SerializeField]
    private Backs backs;
    public Backs Backgrounds
    {
        get
        {
            return backs;
        }
    }
    [SerializeField]
    private Hero hero11;
    public Hero Hero11
    {
        get
        {
            return hero11;
        }
    }
    [SerializeField]
    private Hero hero12;
    public Hero Hero12
    {
        get
        {
            return hero12;
        }
    }
    [SerializeField]
    private Hero hero21;
    public Hero Hero21
    {
        get
        {
            return hero21;
        }
    }
    [SerializeField]
    private Hero hero22;
    public Hero Hero22
    {
        get
        {
            return hero22;
        }
    }
    /// <summary>
    /// Ordered dialog maps for this set; the property returns the same list instance, not a copy.
    /// </summary>
    [SerializeField]
    private System.Collections.Generic.List<Level.Dialogs.DialogMap> dialogs;
    public System.Collections.Generic.List<Level.Dialogs.DialogMap> Dialogs
    {
        get
        {
            return dialogs;
        }
    }
}
