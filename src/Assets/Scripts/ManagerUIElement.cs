/*
 * Hires a manager when money allows: it pays, saves the hired flag, marks its store as managed and
 * saves that too, then hides itself and leaves GameManager's affordable list.
 */
using UnityEngine;
using CapitalistTools;

public class ManagerUIElement : MonoBehaviour
{
    public Manager manager;

    public void Hire()
    {
        GameManager gameManager = GameManager.instance;
        if (gameManager.HasEnoughMoney(manager.costsToHire))
        {
            gameManager.LoseMoney(manager.costsToHire);
            manager.state.isHired = true;
            States.Save(manager.state, "ManagerStates", manager.name, GameManager.industry.ToString());

            // The store must be an active object with exactly the name given in manager.business,
            // or Find gives null.
            BusinessUIElement store = GameObject.Find(manager.business).GetComponent<BusinessUIElement>();
            store.info.state.hasManager = true;
            store.Save();

            gameManager.canAffordMan.Remove(gameObject);
            gameObject.SetActive(false);
        }
    }
}
