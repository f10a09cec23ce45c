/*
 * Keeps the screen's texts in step with the game: the top-bar money, the store and unlock lists,
 * and the start-up screen that shows offline earnings. AddStoresToUI makes each store's object
 * with a Text and a BusinessUIElement, and keeps the element in the list that the sort methods
 * read. Managers and upgrades get their own objects, which go into GameManager's lists. A paid
 * boost on a loaded store hides the ad button.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using BigNumber;
using CapitalistTools;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// This is static, so it outlives a rebuilt scene; it is set once a loaded store has a paid
    /// boost.
    /// </summary>
    public static bool paid2xOn = false;

    [Header("Top Bar")]
    public Text moneyText;
    public Text moneyScaleText;
    public Button watchAdButton;

    //Prefabs and scroll views can't be laid out here: a text per list
    [Header("Lists")]
    public Text storesList;
    public Text unlocksList;
    /// <summary>
    /// Holds only stores added through AddStoresToUI, in the order they were added until
    /// SortBusinessesByCost reorders them.
    /// </summary>
    List<BusinessUIElement> stores = new List<BusinessUIElement>();

    [Header("Start Up Screen")]
    public GameObject startUpScreen;
    public Text offlineEarnings;

    public void UpdateMoneyText(string money, string scale)
    {
        moneyText.text = "$" + money;
        moneyScaleText.text = scale;
    }

    public void AddStoresToUI(BusinessInfo info)
    {
        GameObject store = new GameObject(info.name);
        // The tag lets FindGameObjectsWithTag("Business") return the stores.
        store.tag = "Business";
        // The Text comes first, as BusinessUIElement.Update writes into it every frame.
        store.AddComponent<Text>();
        BusinessUIElement element = store.AddComponent<BusinessUIElement>();
        element.info = info;
        stores.Add(element);

        if (info.state.PaidBoost)
        {
            paid2xOn = true;
            Paid2xOn();
        }
    }

    static StdBigNumber PriceToOpen(BusinessUIElement store)
    {
        // The sort key is the first unit's price, baseCost, not the current price.
        return new StdBigNumber(store.info.baseCost);
    }

    public void SortBusinessesByCost()
    {
        // OrderBy is stable, so stores with equal prices keep the order they were added in.
        stores = stores.OrderBy(PriceToOpen).ToList();
        storesList.text = string.Join(", ", stores.Select(store => store.name));
    }

    public void SortUnlocksByCost()
    {
        // Owned stores drop out, and the text is rebuilt in full on each call.
        IEnumerable<BusinessUIElement> locked = stores.Where(store => store.info.state.isOwned == false).OrderBy(PriceToOpen);
        unlocksList.text = string.Join(", ", locked.Select(store => store.name + " " + MoneyTools.GetMoneyText(PriceToOpen(store))));
    }

    public void AddManagerToUI(Manager manager)
    {
        // A hired manager gets no object, so it does not appear on screen.
        if (manager.state.isHired == false)
        {
            GameObject element = new GameObject(manager.name);
            element.AddComponent<Text>().text = "Runs " + manager.business + ": " + MoneyTools.GetMoneyText(new StdBigNumber(manager.costsToHire));
            element.AddComponent<ManagerUIElement>().manager = manager;
            GameManager.instance.canAffordMan.Add(element);
        }
    }

    public void AddUpgradeToUI(Upgrade upgrade)
    {
        GameObject element = new GameObject(upgrade.name);
        // For example, multiplier 3, no business and a cost of "1000" give "3x every store:
        // $1.00K".
        element.AddComponent<Text>().text = upgrade.multiplier + "x " + (upgrade.business ?? "every store") + ": " + MoneyTools.GetMoneyText(new StdBigNumber(upgrade.cost));
        element.AddComponent<UpgradesUIElement>().info = upgrade;
        GameManager.instance.canAffordUp.Add(element);
    }

    //After BackFromPause: what the managed stores earned away
    void OnApplicationFocus(bool focusStatus)
    {
        // Shown only when focus comes back with something earned; the shown sum is
        // newEarnedOffline times GameManager.multiplyer.
        if (focusStatus && GameManager.newEarnedOffline != 0)
        {
            startUpScreen.SetActive(true);
            offlineEarnings.text = MoneyTools.GetMoneyText(GameManager.newEarnedOffline * GameManager.multiplyer);
        }
    }

    public void CloseStartUpScreen()
    {
        startUpScreen.SetActive(false);
        // The top bar is refreshed from the current money when the screen closes.
        UpdateMoneyText(MoneyTools.GetFormatedMoneyText(GameManager.money), MoneyTools.GetScaleName(GameManager.money));
    }

    public void Paid2xOn()
    {
        // The ad button is hidden through its GameObject.
        watchAdButton.gameObject.SetActive(false);
    }
}
