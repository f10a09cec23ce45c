/*
 * Drives one store on screen: it buys units, runs revenue cycles each frame and pays them into
 * GameManager, and saves the store's state. Start sets the investor bonus through FreeInvestment.
 * A click on Work runs one cycle, while a hired manager keeps cycles running in every Update.
 * Update also rewrites the store's Text each frame, so a Text component must sit on the same
 * object. Offline and fast-forward earnings count whole cycles only.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using BigNumber;
using CapitalistTools;

public class BusinessUIElement : MonoBehaviour
{
    public BusinessInfo info;
    public int multibuy = 1;
    public bool boost2x = false;

    [Header("Cycle")]
    public bool running = false;
    public float progress = 0;
    /// <summary>
    /// This multiplier stays at 1 until FreeInvestment runs.
    /// </summary>
    double investorBonus = 1;

    void Start()
    {
        FreeInvestment();
    }

    //Each investor adds 2% to the revenue
    public void FreeInvestment()
    {
        // The investor count is parsed through its text, so 50 investors give 1 + 0.02 × 50 = 2.
        investorBonus = 1 + 0.02 * Double.Parse(GameManager.instance.currentInvestors.ToString());
    }

    //Revenue of one cycle, before the game's multiplyer
    public StdBigNumber Revenue()
    {
        double boost = (boost2x || info.state.PaidBoost) ? 2 : 1;
        // For example, 3 owned, a multiplier of 1, a boost of 2 and a bonus of 1.5 give 9 times
        // baseRevenue; a store with none owned earns zero.
        return new StdBigNumber(info.baseRevenue) * (info.state.owned * info.state.currentRevenueMultiplier * boost * investorBonus);
    }

    public void Buy()
    {
        GameManager gameManager = GameManager.instance;
        // The cost is read again on each pass because it grows with every unit, and the loop stops
        // as soon as money runs short, so multibuy is only an upper limit.
        for (int i = 0; i < multibuy && gameManager.HasEnoughMoney(info.GetCost().ToString()); i++)
        {
            gameManager.LoseMoney(info.GetCost().ToString());
            info.state.owned += 1;
            info.state.isOwned = true;
        }
        // The unlock list is rebuilt because a store bought for the first time drops out of it.
        gameManager.ui.SortUnlocksByCost();
    }

    //A click runs one cycle
    public void Work()
    {
        // A click on a store that is not owned does nothing.
        if (info.state.isOwned)
        {
            running = true;
        }
    }

    void Update()
    {
        if (info.state.isOwned && info.state.hasManager)
        {
            running = true;
        }

        if (running)
        {
            progress += Time.deltaTime;
            // Progress beyond the cycle time carries into the next cycle. With a manager, 2.5 s of
            // progress on a 1 s cycle pays twice and keeps 0.5 s. Without a manager the loop ends
            // after one payout.
            while (running && progress >= info.state.revenueProgressBarTime)
            {
                progress -= info.state.revenueProgressBarTime;
                GameManager.instance.AddMoney(Revenue());
                running = info.state.hasManager;
            }
            if (running == false)
            {
                // A stopped store starts its next cycle from zero, and any leftover progress is
                // dropped.
                progress = 0;
            }
        }

        GetComponent<Text>().text = "x" + info.state.owned + " earns " + MoneyTools.GetMoneyText(Revenue()) + ", next " + MoneyTools.GetMoneyText(info.GetCost());
    }

    public void CheckEarningsOffline()
    {
        if (info.state.isOwned && info.state.hasManager)
        {
            // These are the seconds since the industry's last saved time; when no time was saved,
            // LoadTime returns now, so this is about zero.
            double away = (DateTime.Now - TimeTools.LoadTime(GameManager.industry.ToString())).TotalSeconds;
            // Only full cycles count: 10 s away on a 3 s cycle pays 3 revenues.
            GameManager.NewEarntOffline(Revenue() * Math.Floor(away / info.state.revenueProgressBarTime));
        }
    }

    public void FastForward(int seconds)
    {
        if (info.state.hasManager)
        {
            // An int divided by a float is a float division here, and Math.Floor keeps only whole
            // cycles: 7 seconds on a 2 s cycle count 3.
            StdBigNumber earned = Revenue() * Math.Floor(seconds / info.state.revenueProgressBarTime);
            GameManager.instance.AddMoney(earned);
            GameManager.instance.AddMoney2(earned);
        }
    }

    public void Save()
    {
        // The state is stored as XML named after the store's asset, under the current industry's
        // folder.
        States.Save(info.state, "BusinessStates", info.name, GameManager.industry.ToString());
    }

    void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus == false)
        {
            Save();
        }
    }

    void OnApplicationQuit()
    {
        Save();
    }
}
