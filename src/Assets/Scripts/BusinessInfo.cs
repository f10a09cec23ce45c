/*
 * Holds one store's fixed data together with the state that changes in play, and prices the next
 * unit from both.
 */
using System;
using UnityEngine;
using BigNumber;

public class BusinessInfo : ScriptableObject
{
    [Header("Data")]
    public string baseCost;
    public double costMultiplier;
    public string baseRevenue;
    public float revenueTime;

    public BusinessState state;

    //Price of the next unit, growing with every unit owned
    public StdBigNumber GetCost()
    {
        // The price is baseCost times costMultiplier raised to the number owned, so with 1.07 and
        // 2 owned it is 1.07² = 1.1449 times baseCost.
        return new StdBigNumber(baseCost) * Math.Pow(costMultiplier, state.owned);
    }

    public void Reset()
    {
        // A fresh state brings owned back to 0, and the cycle length is copied back from
        // revenueTime.
        state = new BusinessState();
        state.revenueProgressBarTime = revenueTime;
    }
}

[Serializable]
public class BusinessState
{
    public bool isOwned = false;
    public int owned = 0;
    public float currentRevenueMultiplier = 1;
    public float revenueProgressBarTime;
    public bool PaidBoost = false;
    public bool hasManager = false;
}
