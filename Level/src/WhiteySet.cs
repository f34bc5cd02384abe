/*
 * Outfit option for Whitey that adds a dog bed sprite and a flag for whether the dish is shown,
 * both read by WardrobeWhitey.
 */
using Level;
using Profile;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Resource = Belmera.Game.Resources.Resource;


public class WhiteySet : ClothesSet{
    [SerializeField] private Sprite spriteDogBed;
    [SerializeField] private bool dish;
    
    public Sprite SpriteDogBed => spriteDogBed;
    public bool Dish => dish;
}
