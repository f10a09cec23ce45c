using System;
using UnityEngine;

public class Upgrade : ScriptableObject
{
    [Header("Data")]
    public string cost;
    //The store it improves; none: every store
    public string business;
    public float multiplier;

    public UpgradeState state;
}

[Serializable]
public class UpgradeState
{
    public bool isUnlocked = false;
}
