/*
 * Adds persistent upgrade bonuses to the level when the scene object wakes. Each entry pairs a
 * resource with bonuses ordered by upgrade level. The active profile's persistent count for that
 * resource's name, truncated to int, picks the bonus at index count - 1.
 */
using System;
using Profile;
using Belmera.Common.Profiles;
using Belmera.Game.Bonuses;
using Belmera.Game.Level;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Level.Bonuses
{
    public class BonusActivator : MonoBehaviour
    {
        [Serializable]
        public class BonusByResource
        {
            [SerializeField]
            private Resource _resource;

            [SerializeField]
            private Bonus[] _bonuses;

            public Resource Resource
            {
                get
                {
                    return _resource;
                }
            }

            public Bonus[] Bonuses
            {
                get
                {
                    return _bonuses;
                }
            }
        }

        [SerializeField]
        private BonusByResource[] _bonusByResources;

        private void Awake()
        {
            foreach (BonusByResource bonusByResource in _bonusByResources)
            {
                int count = (int)SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GetPersistentResourceCount(bonusByResource.Resource.name);
                // A count of 0 adds nothing, and a count of 2 adds Bonuses[1]. The count must not
                // exceed the array length.
                if (count != 0)
                {
                    SceneSingleton<Belmera.Game.Level.Level>.Instance.AddBonus(bonusByResource.Bonuses[count - 1]);
                }
            }
        }
    }
}
