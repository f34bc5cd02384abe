/*
 * Three level kinds, level, bonus and looting, numbered 0 to 2.
 */
using UnityEngine;

public enum LevelTypes
{
    level, 
    bonus,
    looting
}
