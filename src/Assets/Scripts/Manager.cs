/*
 * A manager's price and the store it runs, plus its saved hired flag.
 */
using System;
using UnityEngine;

public class Manager : ScriptableObject
{
    [Header("Data")]
    public string costsToHire;
    public string business;

    public ManagerState state;
}

[Serializable]
public class ManagerState
{
    public bool isHired = false;
}
