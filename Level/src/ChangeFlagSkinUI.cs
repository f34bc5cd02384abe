/*
 * At Start it reads the active profile's flag skin and puts the matching one of three sprites on
 * this object's Image.
 */
using Profile;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

public class ChangeFlagSkinUI : MonoBehaviour
{
	[SerializeField] private Sprite standartSkin;
	[SerializeField] private Sprite thiefSkin;
	[SerializeField] private Sprite richSkin;
	private Image image;
	private void Start()
	{
		var skins = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().Skins;
		// The Image is fetched before the switch, because the switch writes to it.
		image = GetComponent<Image>();
		SwitchSkinType(skins.flag);
	}

	private void SwitchSkinType(SkinType skinType)
	{
		switch (skinType)
		{
			case SkinType.STANDART:
				image.sprite = standartSkin;
				break;
			case SkinType.THIEF:
				image.sprite = thiefSkin;
				break;
			case SkinType.RICH:
				image.sprite = richSkin;
				break;
			// Any other value keeps the Image's current sprite.
			default:
				break;
		}
	}
}
