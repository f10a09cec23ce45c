/*
 * Buys an upgrade when money allows: it pays and saves the upgrade as unlocked, then multiplies
 * the revenue of the named store or, when no store is named, of all stores through GameManager.
 * After that it saves the stores, hides itself and asks GameManager for the next upgrade.
 */
using UnityEngine;
using CapitalistTools;

public class UpgradesUIElement : MonoBehaviour
{
    public Upgrade info;

    public void Buy()
    {
        GameManager gameManager = GameManager.instance;
        if (gameManager.HasEnoughMoney(info.cost))
        {
            gameManager.LoseMoney(info.cost);
            info.state.isUnlocked = true;
            States.Save(info.state, "UpgradeStates", info.name, GameManager.industry.ToString());

            if (string.IsNullOrEmpty(info.business))
            {
                gameManager.AllWebsites(info.multiplier);
            }
            else
            {
                // A 3x upgrade on a store at multiplier 2 leaves it at 6.
                GameObject.Find(info.business).GetComponent<BusinessUIElement>().info.state.currentRevenueMultiplier *= info.multiplier;
            }
            gameManager.BusinessSave();

            gameManager.canAffordUp.Remove(gameObject);
            gameObject.SetActive(false);
            gameManager.CreateUpgrade();
        }
    }
}
