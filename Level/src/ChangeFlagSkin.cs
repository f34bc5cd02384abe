/*
 * Shows the flag variant chosen in the active player profile. At Start it reads the profile's flag
 * skin and activates the matching one of three objects while deactivating the other two.
 */
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using UnityEngine;
using Profile;

public class ChangeFlagSkin : MonoBehaviour
{
	[SerializeField] private GameObject standartSkin;
	[SerializeField] private GameObject thiefSkin;
	[SerializeField] private GameObject richSkin;

	private void Start()
	{
		var skins = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().Skins;
		SwitchSkinType(skins.flag);
	}

	private void SwitchSkinType(SkinType skinType)
	{
		switch (skinType)
		{
			case SkinType.STANDART:
				standartSkin.SetActive(true);
				thiefSkin.SetActive(false);
				richSkin.SetActive(false);
				break;
			case SkinType.THIEF:
				standartSkin.SetActive(false);
				thiefSkin.SetActive(true);
				richSkin.SetActive(false);
				break;
			case SkinType.RICH:
				standartSkin.SetActive(false);
				thiefSkin.SetActive(false);
				richSkin.SetActive(true);
				break;
			// A skin value outside the three cases leaves all three objects as the scene set them.
			default:
				break;
		}
	}
}
