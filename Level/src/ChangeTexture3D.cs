/*
 * Applies the active profile's skin choice for one hero to a set of renderers at Start. For each
 * mesh and skinned mesh renderer, it first enables the normal-map and emission keywords. It then
 * reads the hero's SkinType from the profile's Skins, chosen by the configured HeroSkinType. The
 * matching texture is written to both the base map and the emission map. A skin type without a
 * case leaves the textures as they were.
 */
using System.Collections.Generic;
using Profile;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using UnityEngine;

public class ChangeTexture3D : MonoBehaviour
{
    [SerializeField]
    private HeroSkinType hero;
    [SerializeField]
    private Texture standartTexture;
    [SerializeField]
    private Texture thiefTexture;
    [SerializeField]
    private Texture richTexture;
    [SerializeField]
    private List<MeshRenderer> meshRenderers;
    [SerializeField]
    private List<SkinnedMeshRenderer> skinnedMeshRenderers;

    void Start()
    {
        Skins skins = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().Skins;

        foreach (var mr in meshRenderers)
        {
            // Uses renderer.material, which gives each renderer its own material instance, so the
            // change does not spread to other objects sharing the material asset.
            EnableKeyWords(mr);
            SwitchHero(skins, mr);
        }

        foreach (var mr in skinnedMeshRenderers)
        {
            EnableKeyWords(mr);
            SwitchHero(skins, mr);
        }
    }

    private void EnableKeyWords<T>(T renderer) where T : Renderer
    {
        renderer.material.EnableKeyword("_NORMALMAP");
        renderer.material.EnableKeyword("_EMISSION");
    }

    private void SwitchHero<T>(Skins skins, T renderer) where T : Renderer
    {
        // Each HeroSkinType selects one field of Skins. For example, WHITHEY reads skins.whitey. A
        // value with no case leaves the renderer's textures unchanged.
        switch (hero)
        {
            case HeroSkinType.ROBIN:
                SwitchSkinType(skins.robin, renderer);
                break;
            case HeroSkinType.JOHN:
                SwitchSkinType(skins.john, renderer);
                break;
            case HeroSkinType.WILL:
                SwitchSkinType(skins.will, renderer);
                break;
            case HeroSkinType.TUCK:
                SwitchSkinType(skins.tuck, renderer);
                break;
            case HeroSkinType.MARY:
                SwitchSkinType(skins.mary, renderer);
                break;
            case HeroSkinType.IVANHOE:
                SwitchSkinType(skins.ivanhoe, renderer);
                break;
            case HeroSkinType.WHITHEY:
                SwitchSkinType(skins.whitey, renderer);
                break;
        }
    }

    private void SwitchSkinType<T>(SkinType skinType, T renderer) where T : Renderer
    {
        switch (skinType)
        {
            case SkinType.STANDART:
                UpdateTexture(renderer.material, standartTexture);
                break;
            case SkinType.THIEF:
                UpdateTexture(renderer.material, thiefTexture);
                break;
            case SkinType.RICH:
                UpdateTexture(renderer.material, richTexture);
                break;
            default:
                break;
        }
    }

    private void UpdateTexture(Material material, Texture texture)
    {
        // The same texture fills both maps, so the emission takes the skin's colors. The _EMISSION
        // keyword enabled earlier is what lets the emission map show.
        material.SetTexture("_BaseMap", texture);
        material.SetTexture("_EmissionMap", texture);
    }
}
