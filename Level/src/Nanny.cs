/*
 * Runs a nanny that throws porridge at heroes, driven by its own level object's state. Entering a
 * choose state collects every Porridge in the scene that is not busy. Entering a shoot state picks
 * one candidate at random and, after a delay, flies a porridge object onto it with a DOTween jump
 * before triggering that hero's porridge state. With no candidates, the state resets to an Idle
 * state carrying the same number. The hero list is shared between the two steps, so a shot uses
 * only what an earlier choose step found.
 */
using DG.Tweening;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Nanny : MonoBehaviour
{
    [SerializeField] private GameObject porridgePrefab;
    /// <summary>
    /// State names in which the target list is rebuilt.
    /// </summary>
    [SerializeField] private List<string> statesChooseHero; 
    /// <summary>
    /// State names in which a throw is attempted; Shoot also requires the current name to contain
    /// "Shoot".
    /// </summary>
    [SerializeField] private List<string> statesShootHero;
    [SerializeField] private float flyPorridgeDuration = 0.5f;
    private Porridge[] heroes;
    /// <summary>
    /// Non-busy candidates from the last choose step; the list is created once in Start and cleared
    /// on each rebuild.
    /// </summary>
    private List<Porridge> heroesList;
    private LevelObject levelObject;

    private void Start()
    {
        levelObject = GetComponent<LevelObject>();
        heroesList = new List<Porridge>();
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }

    private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
    {
        // Both checks run in order, so a state listed in both lists rebuilds the targets and then
        // shoots at once.
        if (levelObjectEvent.EventSubtype == LevelObjectEventType.CurrentStateChanged && levelObjectEvent.Target == levelObject &&
            statesChooseHero.Contains(levelObjectEvent.Target.CurrentStateName))
        {
            CalculateListTargets();
        }

        if (levelObjectEvent.EventSubtype == LevelObjectEventType.CurrentStateChanged && levelObjectEvent.Target == levelObject &&
            statesShootHero.Contains(levelObjectEvent.Target.CurrentStateName))
        {
            Shoot();
        }
    }

    private void CalculateListTargets()
    {
        heroes = FindObjectsOfType<Porridge>();
        // When no Porridge exists, the list is left as it was and the state is reset.
        if (heroes.Length == 0) { ResetShoot(); }
        else
        {
            heroesList.Clear();
            foreach (var hero in heroes)
            {
                if (!hero.IsBusy) { heroesList.Add(hero); }
            }
        }
        // This also covers the case where every Porridge is busy. A second reset is harmless,
        // since "Idle 2" maps back to "Idle 2".
        if (heroesList.Count == 0) { ResetShoot(); }
    }

    private void ResetShoot()
    {
        // Only the digits of the state name are kept, so "Shoot 2" becomes "Idle 2". A name
        // without digits fails TryParse, leaving number 0 and giving "Idle 0". Separate digits are
        // joined, so "Shoot 1a2" gives "Idle 12".
        string separator = "";
        var digits = levelObject.CurrentStateName.Where(c => char.IsDigit(c));
        var combinedResult = string.Join(separator, digits);
        int.TryParse(combinedResult, out var number);
        levelObject.CurrentStateName = "Idle " + number;
    }

    private void Shoot()
    {
        // Nothing happens when the list is empty or the state name lacks "Shoot".
        if (heroesList.Count > 0 && levelObject.CurrentStateName.Contains("Shoot"))
        {
            // The integer overload of Random.Range excludes the maximum, so the index is always
            // within the list.
            int randomIndex = Random.Range(0, heroesList.Count);
            StartCoroutine(WaitShootAnimationNanny(heroesList[randomIndex], 0.58f));
        }
    }

    /// <summary>
    /// The hero is picked when the shot is made, so a later change of the list does not move the
    /// shot; a hero destroyed before the throw or the hit is not hit.
    /// </summary>
    private IEnumerator WaitShootAnimationNanny(Porridge hero, float duration)
    {
        yield return new WaitForSeconds(duration);
        if (hero == null)
        {
            yield break;
        }
        // The porridge always spawns at the fixed world point (2.33, 1.57, 0), not at the nanny's
        // position.
        GameObject porridge = Instantiate(porridgePrefab, new Vector3(2.33f, 1.57f, 0), Quaternion.identity);
        Sequence sequence = DOTween.Sequence();
        // The jump targets the hero's position at spawn time, with jump power 2 and a single jump,
        // so it does not follow a hero that moves afterwards.
        sequence.Append(porridge.transform.DOJump(hero.transform.position, 2, 1, flyPorridgeDuration));
        StartCoroutine(ShotTarget(porridge, sequence, hero));
    }

    private IEnumerator ShotTarget(GameObject porridge, Sequence sequence, Porridge hero)
    {
        // Waiting the flight duration lands the hit as the jump ends; the porridge is destroyed
        // whether or not the hero still exists.
        yield return new WaitForSeconds(flyPorridgeDuration);
        if (hero != null)
        {
            hero.SelectStatePorridge();
        }
        Destroy(porridge);
    }

    private void OnDestroy()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }
}
