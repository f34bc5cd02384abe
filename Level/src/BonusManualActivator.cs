/*
 * Once the level reports Started, shows a bonus for each configured hero through the scene's
 * BonusesContainer.
 */
using System.Collections;
using System.Collections.Generic;
using Level;
using Belmera.Utils.Singleton;
using UnityEngine;
using GameLevel = Belmera.Game.Level.Level;

public class BonusManualActivator : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> heroes;

    private CountryHeroesLevel _countryHeroes;

    void Start()
    {
        StartCoroutine(CheckStartLvl());
    }

    private IEnumerator CheckStartLvl()
    {
        // WaitUntil re-checks the flag every frame. The container is found only after the level
        // starts and must exist, or ShowBonus throws on null.
        yield return new WaitUntil(() => SceneSingleton<GameLevel>.Instance.Started);

        var bonusesContainer = FindObjectOfType<Level.Bonuses.BonusesContainer>();
        foreach(var hero in heroes)
        {
            bonusesContainer.ShowBonus(hero);
        }
    }


}
