/*
 * Serializable holder pairing a list of achievement resources with a list of game objects.
 */
using System.Collections.Generic;
using Belmera.Game.Resources;
using UnityEngine;

[System.Serializable]
public class AchievementGroup
{
    public List<Resource> achievements;
    public List<GameObject> objects;
}
