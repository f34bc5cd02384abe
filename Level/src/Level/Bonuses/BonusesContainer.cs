/*
 * Spawns a bonus button under this transform for a hero prefab, and looks up the hero's bonus data
 * and upgrade level. Heroes are matched by prefab name against the serialized HeroBonus array. The
 * level is read from the active profile as the persistent count of the bonus's upgrade resource.
 */
using System.Linq;
using Profile;
using Belmera.Common.Profiles;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Level.Bonuses
{
    public class BonusesContainer : MonoBehaviour
    {
        [SerializeField] private GameObject _bonusButtonPrefab = null;
        [SerializeField] private HeroBonus[] _heroBonuses;

        public void ShowBonus(GameObject heroPrefab)
        {
            HeroBonus heroBonus = GetHeroBonus(heroPrefab);
            // A hero with no bonus set up here gets no button.
            if (heroBonus == null)
            {
                return;
            }
            BonusButton bonusButton = Instantiate(_bonusButtonPrefab, transform).GetComponent<BonusButton>();
            int bonuslevel = GetHeroBonusLevel(heroPrefab);        
            bonusButton.Init(heroBonus);
        }

        public int GetHeroBonusLevel(GameObject heroPrefab)
        {
            // This requires a configured HeroBonus for the hero; with none, the lookup returns
            // null and dereferencing it throws.
            var resourceName = GetHeroBonus(heroPrefab).upgradeResource.name;
            var resourceCount = Belmera.Utils.Singleton.SceneSingleton<ProfileManager>.Instance
                .GetActiveProfile<CountryHeroesPlayerProfile>().GetPersistentResourceCount(resourceName);
            // The cast to int drops any fractional part of the count.
            return (int)resourceCount;
        }

        public HeroBonus GetHeroBonus(GameObject heroPrefab)
        {
            // Matching is by GameObject name, so an instance named differently from its prefab
            // (for example with a "(Clone)" suffix) finds nothing. The first match wins, and no
            // match returns null.
            return _heroBonuses.FirstOrDefault(hb => hb.heroPrefab.name == heroPrefab.name);
        }
    }
}
