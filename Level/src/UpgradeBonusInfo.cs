/*
 * A serializable trio of floats, multiplier, duration and cooldown, each zero when left unset.
 */
using System;
using UnityEngine;

[Serializable]
public struct UpgradeBonusInfo
{
    public float Multiplier;
    public float Duration;
    public float Cooldown;
}
