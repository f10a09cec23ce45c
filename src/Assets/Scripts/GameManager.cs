/*
 * Runs one industry's play session. Awake loads the selected industry's money, lifetime and
 * session totals, multiplier, coins and investors through the save helper classes, then loads that
 * industry's business, manager and upgrade assets from Resources and hands each to the UIManager.
 * Money comes in through AddMoney, scaled by the static multiplier, and goes out through
 * LoseMoney, and both raise onMoneyChanged. Update refreshes the top bar, counts down the
 * ad-granted double-income timer and toggles the bottom-bar warnings. The static industry field
 * picks the folders and save keys that every load and save uses, so switching industry or
 * resetting for investors saves first and then reloads MainScene, which runs Awake again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.IO;
using System.Linq;
using CapitalistTools;
using System;
using BigNumber;
using System.Xml.Serialization;
using UnityEngine.Advertisements;
using Facebook.Unity;
using UnityEngine.Events;

/// <summary>
/// Reached by other scripts through the static instance field. Money, multiplier, coins and the
/// offline total are static, so they keep their values across scene loads until Awake reloads them
/// from storage.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Must be one of the three industries handled below. It is static so it survives
    /// SceneManager.LoadScene, and its ToString() is the save key and folder name used by every
    /// per-industry load and save.
    /// </summary>
    public static WhatIndustry industry;
    public GameObject scrollTest;
    public RectTransform storesContainer;

    /// <summary>
    /// Set in Awake, so the GameManager in the most recently loaded scene is the one reached
    /// through it.
    /// </summary>
    public static GameManager instance;
    public UIManager ui;

    /// <summary>
    /// Raw offline earnings, before the multiplier is applied. NewEarntOffline adds to it and
    /// BackFromPause zeroes it. It is paid out once by CloseStartUpScreen, or doubled by
    /// DoubleIncomeResult.
    /// </summary>
    public static StdBigNumber newEarnedOffline;
    /// <summary>
    /// True while the double-income ad is playing, so focus changes caused by the ad neither save
    /// nor recompute offline earnings. Every ad result clears it.
    /// </summary>
    bool doubleIncomeCheck = false;

    //Data
    [Header("Data")]
    public StdBigNumber totalMoney;
    /// <summary>
    /// Earnings since the last investor reset. FreeInvestors and Reset zero it, and GetInvestors
    /// compares it with totalMoney.
    /// </summary>
    public StdBigNumber sessionMoney;
    public delegate void MoneyChange();
    /// <summary>
    /// Raised by AddMoney, LoseMoney and CallOnMoneyChanged after money changes.
    /// </summary>
    public event MoneyChange onMoneyChanged;
    public Text totalMoneyEarned;
    /// <summary>
    /// Filled only through AddMoney2 during FastFoward, so the message box can show that jump's
    /// total without adding it to money a second time.
    /// </summary>
    StdBigNumber fastForwardEarningsTemp;

    //Rate Me Box
    [Header("RateMe")]
    public GameObject rateMeBox;
    public GameObject facebookBox;
    
    //Investor
    [Header("Investor")]
    public StdBigNumber currentInvestors;
    /// <summary>
    /// Investors that can be claimed, as computed by GetInvestors. FreeInvestors or Reset stage 2
    /// add it to currentInvestors.
    /// </summary>
    public StdBigNumber totalNewWaiting;
    public Text currentInvested;
    public Text waitingInvestment;
    public GameObject investorWindow;

    //Lists
    [Header("Lists")]
    public GameObject[] businessGOs;
    /// <summary>
    /// Locked upgrades in ascending cost order. nextUpgrade is the index of the next one not yet
    /// added to the UI.
    /// </summary>
    public List<Upgrade> upgradesList = new List<Upgrade>();
    public int nextUpgrade = 0;
    /// <summary>
    /// Update looks only at element 0 of each list to decide whether the matching bottom-bar
    /// warning is shown.
    /// </summary>
    public List<GameObject> canAffordUp = new List<GameObject>();
    public List<GameObject> canAffordMan = new List<GameObject>();
    
    //Top Bar
    [Header("Top Bar")]
    public static StdBigNumber money;
    public Text totalMultiplyer;
    /// <summary>
    /// Every AddMoney amount and every offline payout is multiplied by this value before it is
    /// added.
    /// </summary>
    public static StdBigNumber multiplyer;
    public Text totalCoins;
    public static StdBigNumber coins;

    //Just Below Top Bar
    [Header("Just Below Top Bar")]
    public Text multibuyText;
    /// <summary>
    /// Position in the x1, x10, x100, Max cycle that MultiBuy steps through, from 0 to 3.
    /// </summary>
    public int multibuyClick = 0;

    public Text watchTimerText;
    /// <summary>
    /// End time of the ad-granted 2x boost. active records whether boost2x has already been
    /// switched on, so Update sets the flags only when the boost changes from off to on.
    /// </summary>
    DateTime savedTime;
    bool active = false; 

    public Text industryText;

    //Error Message box
    [Header("Error Message Box")]
    public GameObject messageBox;
    public Text messageTitle;
    public Text messageText;

    [Header("Doubled Box")]
    public GameObject doubleBox;
    public Text doubleFrom;
    public Text doubleTo;

    [Header("Industries")]
    public Button retailBtn;
    public Button cateringBtn;
    public Button sportsBtn;
    public Text retailBtnText;
    public Text cateringBtnText;
    public Text sportsBtnText;
    /// <summary>
    /// Index 0 colors the other industry buttons and index 1 the current one. Index 2 colors the
    /// amount in the fast-forward message, so the array needs at least three entries.
    /// </summary>
    public Color[] btnColors;


	//Bottom Bar
	[Header("Bottom Bar")]
	public GameObject managerWarning;
	public GameObject upgradeWarning;


    /// <summary>
    /// Order matters here. instance must be set before anything reaches it, LoadScales must run
    /// before any money is formatted, and the final AddMoney(0) refreshes the text and fires
    /// onMoneyChanged without changing any total, because 0 times the multiplier adds nothing.
    /// </summary>
    void Awake()
    {

        // Initializes the Facebook SDK on the first scene load only. Later loads just log an app
        // activation.
        if (!FB.IsInitialized)
        {
            FB.Init(InitCallback, OnHideUnity); //Init func, change function
        }
        else
        {
            FB.ActivateApp();
        }

        instance = this;

        //Loading and Initialising Data
        MoneyTools.LoadScales();
        money = MoneyTools.LoadMoney(industry.ToString());
        totalMoney = MenuTools.LoadMoney();
        sessionMoney = MenuTools.LoadSessionMoney(industry.ToString());
        multiplyer = MenuTools.LoadMultiplyer();
        coins = MenuTools.LoadCoins();
        currentInvestors = MenuTools.LoadInvested(industry.ToString());

        ui.UpdateMoneyText(MoneyTools.GetFormatedMoneyText(money), MoneyTools.GetScaleName(money));
    
        LoadBusinessInfoAndSetupUI();
        LoadManagersAndSetupUI();
        LoadUpgradesAndSetupUI();

        AddMoney(0);
	}

    /// <summary>
    /// Loads every BusinessInfo asset in the current industry's folder and attaches its saved
    /// state. A business with no saved state is reset to its defaults. Each one is added to the UI,
    /// and the UI lists are sorted once at the end.
    /// </summary>
    void LoadBusinessInfoAndSetupUI()
    {
        UnityEngine.Object[] businessInfos = null;

        if (industry == WhatIndustry.Stores)
        {
            businessInfos = Resources.LoadAll(@"Businesses/Industry/Stores", typeof(BusinessInfo));
        }

        else if(industry == WhatIndustry.Food)
        {
            businessInfos = Resources.LoadAll(@"Businesses/Industry/Food", typeof(BusinessInfo));
        }

        else if(industry == WhatIndustry.Sports)
        {
            businessInfos = Resources.LoadAll(@"Businesses/Industry/Sports", typeof(BusinessInfo));
        }

        if (businessInfos.Length > 0)
        {
            foreach (BusinessInfo businessInfo in businessInfos)
            {
                // The state is looked up by asset name under the industry key. A null result means
                // nothing was saved, for example after Reset deletes the BusinessStates folder.
                businessInfo.state = CapitalistTools.States.LoadBusinessState(businessInfo.name, industry.ToString());

                if (businessInfo.state == null)
                {
                    businessInfo.Reset();
                }
 
                ui.AddStoresToUI(businessInfo);
            
            }
        }
        
        ui.SortBusinessesByCost();
        ui.SortUnlocksByCost();
    }

    /// <summary>
    /// Collects the industry's upgrades, sorts them by cost and keeps only those not yet unlocked.
    /// Nothing is added to the UI here; Start and CreateUpgrade do that later in cost order.
    /// </summary>
    void LoadUpgradesAndSetupUI()
    {

        UnityEngine.Object[] upgradesObjects = null;

        if (industry == WhatIndustry.Stores)
        {
            upgradesObjects = Resources.LoadAll(@"Upgrades/Industry/Stores", typeof(Upgrade));
        }

        else if (industry == WhatIndustry.Food)
        {
            upgradesObjects = Resources.LoadAll(@"Upgrades/Industry/Food", typeof(Upgrade));
        }

        else if (industry == WhatIndustry.Sports)
        {
            upgradesObjects = Resources.LoadAll(@"Upgrades/Industry/Sports", typeof(Upgrade));
        }
        
        List<Upgrade> tUp = new List<Upgrade>();

        if (upgradesObjects.Length > 0)
        {
            foreach (Upgrade upgrade in upgradesObjects)
            {
                tUp.Add(upgrade);
            }

            tUp.Sort(delegate (Upgrade a, Upgrade b)
            {
                // Costs are parsed as StdBigNumber so they compare by value and not as text. For
                // costs "1000" and "250", 250 sorts first, even though the string "1000" would
                // come first.
                return new StdBigNumber(a.cost).CompareTo(new StdBigNumber(b.cost));
            });

            foreach (Upgrade upgrade in tUp)
            {
                upgrade.state = CapitalistTools.States.LoadUpgradeState(upgrade.name, industry.ToString());

                // Unlocked upgrades are left out, so they never appear again and nextUpgrade only
                // walks locked ones.
                if (upgrade.state.isUnlocked == false)
                {
                    upgradesList.Add(upgrade);
                }
            }
        }
    }

    /// <summary>
    /// Adds one more upgrade, the cheapest not yet shown. Once every locked upgrade has been added,
    /// further calls do nothing.
    /// </summary>
    public void CreateUpgrade()
    {
        if (nextUpgrade < upgradesList.Count)
        {
            ui.AddUpgradeToUI(upgradesList[nextUpgrade]);
            nextUpgrade += 1;
        }
    }

    /// <summary>
    /// Every manager is added to the UI whatever its saved state, in ascending hire cost compared
    /// as StdBigNumber.
    /// </summary>
    void LoadManagersAndSetupUI()
    {
        UnityEngine.Object[] managersObjects = null;

        if(industry == WhatIndustry.Stores)
        {
            managersObjects = Resources.LoadAll(@"Managers/Industry/Stores", typeof(Manager));
        }

        else if (industry == WhatIndustry.Food)
        {
            managersObjects = Resources.LoadAll(@"Managers/Industry/Food", typeof(Manager));
        }

        else if (industry == WhatIndustry.Sports)
        {
            managersObjects = Resources.LoadAll(@"Managers/Industry/Sports", typeof(Manager));
        }

        List<Manager> tMan = new List<Manager>();
        if (managersObjects.Length > 0)
        {
            foreach (Manager manager in managersObjects)
            {
                tMan.Add(manager);
            }

            tMan.Sort(delegate (Manager a, Manager b)
            {
                return new StdBigNumber(a.costsToHire).CompareTo(new StdBigNumber(b.costsToHire));
            });
            
            foreach (Manager manager in tMan)
            {
                manager.state = CapitalistTools.States.LoadManagerState(manager.name, industry.ToString());
                ui.AddManagerToUI(manager);
            }
        }
    }

    /// <summary>
    /// The rate prompt counter runs from 0 to 5 and wraps. From a fresh install, launches 1 to 5
    /// store 1 to 5, so the box appears on the fifth launch unless "Rated" is set. The sixth launch
    /// gives 6, which wraps to 0, so the box appears again every sixth launch after that.
    /// </summary>
    void Start()
    {
        int newWaiting = PlayerPrefs.GetInt("Waiting");
        newWaiting += 1;
        if (newWaiting > 5)
        {
            newWaiting = 0;
        }
        PlayerPrefs.SetInt("Waiting", newWaiting);
        if (newWaiting == 5)
        {
            if (PlayerPrefs.GetInt("Rated") == 0)
            {
                rateMeBox.SetActive(true);
            }
        }

        // This counter never wraps, so the Facebook box appears only on the third launch.
        int newWaitingToo = PlayerPrefs.GetInt("WaitingToo");
        newWaitingToo += 1;
        PlayerPrefs.SetInt("WaitingToo", newWaitingToo);
        if (newWaitingToo == 3)
        {
            facebookBox.SetActive(true);
        }

        // Marks Stores as unlocked on every start. CheckIndustries only checks the Food and Sports
        // flags.
        MenuTools.SaveIndustry(true, "Stores");
        
        if (industry == WhatIndustry.Food)
        {
            industryText.text = "Catering";
        }

        else if(industry == WhatIndustry.Sports)
        {
            industryText.text = "Sports";
        }

        else if (industry == WhatIndustry.Stores)
        {
            industryText.text = "Retail";
        }

        // The business objects are collected here, after Awake has added them to the UI. Every
        // method that loops over businessGOs depends on this having run first.
        businessGOs = GameObject.FindGameObjectsWithTag("Business");
        
        savedTime = TimeTools.LoadTime2();

        // Shows at most 20 upgrades at start. With 7 locked upgrades, 7 are added; with 35, the
        // first 20 are added and the rest wait for later CreateUpgrade calls.
        if (upgradesList.Count < 20)
        {
            for (int i = 0; i < upgradesList.Count; i++)
            {
                CreateUpgrade();
            }
        }
        else
        {
            for (int i = 0; i < 20; i++)
            {
                CreateUpgrade();
            }
        }

        managerWarning.SetActive(false);
        upgradeWarning.SetActive(false);
    }

    void Update()
    {
        totalMultiplyer.text = "X" + multiplyer.ToString();
        totalCoins.text = "" + coins.ToString();
        totalMoneyEarned.text = "$" + MoneyTools.GetFormatedMoneyText(totalMoney) + MoneyTools.GetScaleName(totalMoney);
        
        // Once the permanent boost has been bought, the ad timer is ignored entirely.
        if (UIManager.paid2xOn == false)
        {
            DateTime currentTime = System.DateTime.Now;
            bool timerEnded = false;

            // The remaining time is split into its hour, minute and second components. With 30
            // minutes left, Hours is 0 but Minutes is 30, so the timer keeps running and shows
            // "00:30:00". After savedTime passes, every component is zero or negative and the
            // timer ends.
            if (savedTime.Subtract(currentTime).Hours <= 0)
            {
                if (savedTime.Subtract(currentTime).Minutes <= 0)
                {
                    if (savedTime.Subtract(currentTime).Seconds <= 0)
                    {
                        watchTimerText.text = "00:00:00";
                        // Runs on every frame after the timer has expired, not only once.
                        foreach (GameObject gameObject in businessGOs)
                        {
                            gameObject.GetComponent<BusinessUIElement>().boost2x = false;
                        }
                        active = false;
                        timerEnded = true;
                    }
                }
            }

            if (timerEnded == false)
            {
                watchTimerText.text = "" + savedTime.Subtract(currentTime).Hours.ToString("00") + ":" + savedTime.Subtract(currentTime).Minutes.ToString("00") + ":" + savedTime.Subtract(currentTime).Seconds.ToString("00");
            
                // active stops this loop from running on every frame while the timer counts down.
                if (active == false)
                {
                    foreach (GameObject gameObject in businessGOs)
                    {
                        gameObject.GetComponent<BusinessUIElement>().boost2x = true;
                    }
                }

                active = true;
            }
        }
		// The warning shows only when money covers the hire cost of the first entry in
		// canAffordMan. Because this runs every frame, it overrides anything ManagerWarning set
		// earlier.
		if (canAffordMan.Count > 0) {
			if (HasEnoughMoney (canAffordMan [0].GetComponent<ManagerUIElement> ().manager.costsToHire) == true) {
				managerWarning.SetActive (true);
			} else {
				managerWarning.SetActive (false);
			}
		} else {
			managerWarning.SetActive (false);
		}

		if (canAffordUp.Count > 0) {
			if (HasEnoughMoney (canAffordUp [0].GetComponent<UpgradesUIElement> ().info.cost) == true) {
				upgradeWarning.SetActive (true);
			} else {
				upgradeWarning.SetActive (false);
			}
		} else {
			upgradeWarning.SetActive (false);
		}

        if (Input.GetMouseButtonDown(0))
        {
            Vector3 tPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            tPos.z = -2f;
            
        }

        // The Escape key, which the Android back button sends, and the Home key both quit, and
        // OnApplicationQuit then calls Save.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Home)) {
            Application.Quit();
        }
    }

    /// <summary>
    /// Adds the raw amount without the multiplier. The multiplier is applied once, at payout.
    /// </summary>
    public static void NewEarntOffline(StdBigNumber offlineEarnings)
    {
        newEarnedOffline += offlineEarnings;
    }

    //When player presses back from Home, or closes pause menu on idle businesses
    public void BackFromPause()
    {
        // Zeroed first so each business's CheckEarningsOffline result replaces, rather than adds
        // to, the amount from an earlier pause.
        newEarnedOffline = 0;

        foreach (GameObject gameObject in businessGOs)
        {
            gameObject.GetComponent<BusinessUIElement>().CheckEarningsOffline();
        }
    }

    /// <summary>
    /// Pays the offline total into all three money values. For example, 500 offline with a
    /// multiplier of 2 adds 1000 to each.
    /// </summary>
    public void CloseStartUpScreen()
    {
        money += newEarnedOffline * multiplyer;
        totalMoney += newEarnedOffline * multiplyer;
        sessionMoney += newEarnedOffline * multiplyer;
        ui.CloseStartUpScreen();
    }

    /// <summary>
    /// Returns true when money is not smaller than the parsed amount, so an exact match counts as
    /// enough.
    /// </summary>
    public bool HasEnoughMoney(string _money)
    {
        StdBigNumber tMon = new StdBigNumber(_money);
        if (money.ISmaller(tMon) == false)
        {
            return true;
        }
        return false;
    }

    //Change Costs Here
    public void LoseMoney(string _amount)
    {
        // Subtracts without any check of its own, so BuyCatering and BuySports call HasEnoughMoney
        // first. Only current money falls; totalMoney and sessionMoney do not.
        StdBigNumber tNum = new StdBigNumber(_amount);

        money = money - tNum;
        ui.UpdateMoneyText(MoneyTools.GetFormatedMoneyText(money), MoneyTools.GetScaleName(money));
        if (onMoneyChanged != null)
        {
            onMoneyChanged();
        }
    }

    public void FastFoward(int seconds)
    {
        // Reset so that the message shows only what this jump earned, collected through AddMoney2.
        fastForwardEarningsTemp = 0;

        foreach (GameObject gameObject in businessGOs)
        {
            if(gameObject.GetComponent<BusinessUIElement>().info.state.isOwned == true)
            {
                gameObject.GetComponent<BusinessUIElement>().FastForward(seconds);
            }
        }

        // A message appears only for 14400, 86400, 604800 or 1209600 seconds. Any other value
        // still advances the owned businesses, but without a message.
        if(seconds == (3600*4))
        {
            MessageBox("Future Profit", "You find that you are 4 hours into the future and have instantly earnt\n<color=#" + ColorUtility.ToHtmlStringRGBA(btnColors[2]) + ">$" + MoneyTools.GetFormatedMoneyText(fastForwardEarningsTemp) + MoneyTools.GetScaleName(fastForwardEarningsTemp) + "</color>");
        }
        else if (seconds == (3600 * 24))
        {
            MessageBox("Future Profit", "You find that you are 24 hours into the future and have instantly earnt\n<color=#" + ColorUtility.ToHtmlStringRGBA(btnColors[2]) + ">$" + MoneyTools.GetFormatedMoneyText(fastForwardEarningsTemp) + MoneyTools.GetScaleName(fastForwardEarningsTemp) + "</color>");
        }
        else if (seconds == (3600 * 24 * 7))
        {
            MessageBox("Future Profit", "You find that you are 7 days into the future and have instantly earnt\n<color=#" + ColorUtility.ToHtmlStringRGBA(btnColors[2]) + ">$" + MoneyTools.GetFormatedMoneyText(fastForwardEarningsTemp) + MoneyTools.GetScaleName(fastForwardEarningsTemp) + "</color>");
        }
        else if (seconds == (3600 * 24 * 14))
        {
            MessageBox("Future Profit", "You find that you are 14 days into the future and have instantly earnt\n<color=#" + ColorUtility.ToHtmlStringRGBA(btnColors[2]) + ">$" + MoneyTools.GetFormatedMoneyText(fastForwardEarningsTemp) + MoneyTools.GetScaleName(fastForwardEarningsTemp) + "</color>");
        }
    }

    /// <summary>
    /// Each click moves every business to the next buy amount: 1 to 10, 10 to 100, 100 to 9999
    /// (shown as Max), and 9999 back to 1.
    /// </summary>
    public void MultiBuy()
    {
        if (multibuyClick == 0)
        {
            foreach (GameObject gameObject in businessGOs)
            {
                gameObject.GetComponent<BusinessUIElement>().multibuy = 10;
            }
            multibuyClick += 1;
            multibuyText.text = "x10";
        }

        else if (multibuyClick == 1)
        {
            foreach (GameObject gameObject in businessGOs)
            {
                gameObject.GetComponent<BusinessUIElement>().multibuy = 100;
            }
            multibuyClick += 1;
            multibuyText.text = "x100";
        }

        else if (multibuyClick == 2)
        {
            foreach (GameObject gameObject in businessGOs)
            {
                gameObject.GetComponent<BusinessUIElement>().multibuy = 9999;
            }
            multibuyClick += 1;
            multibuyText.text = "Max";
        }

        else if (multibuyClick == 3)
        {
            foreach (GameObject gameObject in businessGOs)
            {
                gameObject.GetComponent<BusinessUIElement>().multibuy = 1;
            }
            multibuyClick = 0;
            multibuyText.text = "x1";
        }
    }
    
    /// <summary>
    /// Claims waiting investors without wiping any progress. Zeroing sessionMoney makes the next
    /// GetInvestors find √total − √total = 0, so the waiting count starts again from 0.
    /// </summary>
    public void FreeInvestors()
    {
        currentInvestors += totalNewWaiting;
        
        foreach (GameObject gameObject in businessGOs)
        {
            gameObject.GetComponent<BusinessUIElement>().FreeInvestment();
        }
        
        sessionMoney = 0;

        MessageBox("Free Investment", "Your waiting investors have been activated with out a reset needed");
    }

    /// <summary>
    /// Sets each business's own flag and the static paid2xOn, so Update stops running the ad timer
    /// from then on.
    /// </summary>
    public void PaidBoost()
    {
        foreach (GameObject gameObject in businessGOs)
        {
            gameObject.GetComponent<BusinessUIElement>().info.state.PaidBoost = true;
        }

        UIManager.paid2xOn = true;
        ui.Paid2xOn();

        MessageBox("Permanent Ad Boost", "You have activated your permanent ad boost, no more ad watching");
    }

    /// <summary>
    /// The multiplier compounds: two 2x boosts leave each business at 4 times its previous
    /// multiplier.
    /// </summary>
    public void ProfitBoost(float x)
    {
        foreach (GameObject gameObject in businessGOs)
        {
            gameObject.GetComponent<BusinessUIElement>().info.state.currentRevenueMultiplier *= x;
        }

        MessageBox("Profit Boost", "You have improved the profits of your businesses in this industry by " + x + "x");
    }

    /// <summary>
    /// Dividing the bar time speeds businesses up. A 10 second bar with time 2 becomes 5 seconds.
    /// </summary>
    public void SpeedBoost(float time)
    {
        foreach (GameObject gameObject in businessGOs)
        {
            gameObject.GetComponent<BusinessUIElement>().info.state.revenueProgressBarTime /= time;
        }

        MessageBox("Speed Boost", "You have improved the times of your businesses in this industry by " + time + "x");
    }

    //Change Earning Here
    public void AddMoney(StdBigNumber _amount)
    {
        // The same multiplied amount goes into money, totalMoney and sessionMoney. For example, 50
        // with a multiplier of 3 adds 150 to each. The event fires before the two totals are
        // updated.
        money += (_amount * multiplyer);
        ui.UpdateMoneyText(MoneyTools.GetFormatedMoneyText(money), MoneyTools.GetScaleName(money));
        if (onMoneyChanged != null)
        {
            onMoneyChanged();
        }
        totalMoney += (_amount * multiplyer);
        sessionMoney += (_amount * multiplyer);
    }

    public void AddMoney2(StdBigNumber _amount)
    {
        // Only counts toward the fast-forward message; money itself is not changed here.
        fastForwardEarningsTemp += (_amount * multiplyer);
    }

    /// <summary>
    /// Raises the event without a null check, then stores the lifetime total.
    /// </summary>
    public void CallOnMoneyChanged()
    {
        //For simplified deduction money
        onMoneyChanged();
        MenuTools.SaveMoney(totalMoney);
    }

    /// <summary>
    /// Setting "Rated" stops Start from showing the box again. Android and iOS open the app's store
    /// page; other platforms only close the box.
    /// </summary>
    public void RateGame()
    {
        print("Rating");
        PlayerPrefs.SetInt("Rated", 1);
        rateMeBox.SetActive(false);
        if (Application.platform == RuntimePlatform.Android) {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.PelnetorGames.BusinessTycoon2");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL("https://itunes.apple.com/us/app/business-tycoon-2/id1424689260");
        }

    }

    /// <summary>
    /// Resets the launch counter, so the box returns five launches later.
    /// </summary>
    public void RateRemind()
    {
        PlayerPrefs.SetInt("Waiting", 0);
        rateMeBox.SetActive(false);
    }

    public void NoRate()
    {
        PlayerPrefs.SetInt("Rated", 1);
        rateMeBox.SetActive(false);
    }

    public void LikeUs() {
        Application.OpenURL("https://www.facebook.com/PelnetorGames/");
    }

    /// <summary>
    /// Shares the store link only on Android and iOS. Every result goes to ShareCallback.
    /// </summary>
    public void Share()
    {
        if (Application.platform == RuntimePlatform.Android) {
            FB.ShareLink(new System.Uri("https://play.google.com/store/apps/details?id=com.PelnetorGames.BusinessTycoon2"), "", "", null, ShareCallback);
        } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
            FB.ShareLink(new System.Uri("https://itunes.apple.com/us/app/business-tycoon-2/id1424689260"), "", "", null, ShareCallback);
        }
    }

    /// <summary>
    /// Same multiplier change as ProfitBoost, without the message.
    /// </summary>
    public void AllWebsites(float multiplier)
    {
        foreach(GameObject gameObject in businessGOs)
        {
            gameObject.GetComponent<BusinessUIElement>().info.state.currentRevenueMultiplier *= multiplier;
        }
    }

	//Will save money, time, session money, investors, coins and multiplyer
	public void Save()
    {

        // Time, money, session money and investors are stored under the current industry's key.
        // Coins, multiplier and lifetime money are shared by all industries and saved below.
        if (industry == WhatIndustry.Food)
        {
            TimeTools.SaveTime("Food");
            MoneyTools.SaveMoney(money, "Food");

            MenuTools.SaveSessionMoney(sessionMoney, "Food");
            MenuTools.SaveInvested(currentInvestors, "Food");
        }

        else if (industry == WhatIndustry.Sports)
        {
            TimeTools.SaveTime("Sports");
            MoneyTools.SaveMoney(money, "Sports");

            MenuTools.SaveSessionMoney(sessionMoney, "Sports");
            MenuTools.SaveInvested(currentInvestors, "Sports");
        }

        else if(industry == WhatIndustry.Stores)
        {
            TimeTools.SaveTime("Stores");
            MoneyTools.SaveMoney(money, "Stores");

            MenuTools.SaveSessionMoney(sessionMoney, "Stores");
            MenuTools.SaveInvested(currentInvestors, "Stores");
        }

        MenuTools.SaveMoney(totalMoney);
        MenuTools.SaveCoins(coins);
        MenuTools.SaveMultiplyer(multiplyer);
    }

    /// <summary>
    /// Stores only money, coins and multiplier. ShareCallback uses it to persist the coin reward
    /// right away.
    /// </summary>
    public void QuickSave()
    {
        if (industry == WhatIndustry.Food)
        {
            MoneyTools.SaveMoney(money, "Food");
        }
        else if (industry == WhatIndustry.Sports)
        {
            MoneyTools.SaveMoney(money, "Sports");
        }
        else if(industry == WhatIndustry.Stores)
        {
            MoneyTools.SaveMoney(money, "Stores");
        }

        MenuTools.SaveCoins(coins);
        MenuTools.SaveMultiplyer(multiplyer);
    }

    //Saves Business.cs Data
    public void BusinessSave()
    {
        // Each business writes its own state. OnApplicationQuit and OnApplicationFocus do not call
        // this; the industry switches do.
        foreach (GameObject gameObject in businessGOs)
        {
            gameObject.GetComponent<BusinessUIElement>().Save();
        }
    }

    //Money Tools
    public void GetInvestors()
    {
        // Investor count comes from square roots of earnings: difference = 150 × (√total − √(total
        // − session)) / investorAdd. For example, total 100 and session 100 give 150 × 10 /
        // 31622766.6, about 0.00005, which is below 1, so nothing is waiting.
        double bTot = Double.Parse(totalMoney.ToString());
        double bCur = Double.Parse(sessionMoney.ToString());
        double investorTotal = Math.Sqrt(bTot);
        double investorCurrent = Math.Sqrt(bTot - bCur);
        double investorAdd = 31622766.6;

        double difference = 150 * (investorTotal - investorCurrent) / investorAdd;
        
        if (difference < 1)
        {
            //Current
            if (currentInvestors == 0)
            {
                currentInvested.text = "0";
            }
            else
            {
                currentInvested.text = "" + MoneyTools.GetFormatedMoneyText(currentInvestors) + MoneyTools.GetScaleName(currentInvestors) + "";
            }

            //Waiting
            waitingInvestment.text = "0";
            totalNewWaiting = 0;
        }
        else
        {
            // A format made only of # placeholders rounds the double to a whole number with no
            // decimal point or group separators, giving a plain digit string that StdBigNumber can
            // parse.
            string result = difference.ToString("########################################################################################################" +
                "###########################################################################################################" +
                "############################################################################################################################");

            StdBigNumber tempPrasedNumber = new StdBigNumber(result);

            totalNewWaiting = tempPrasedNumber;
            currentInvested.text = "" + MoneyTools.GetFormatedMoneyText(currentInvestors) + MoneyTools.GetScaleName(currentInvestors);
            waitingInvestment.text = "" + MoneyTools.GetFormatedMoneyText(totalNewWaiting) + MoneyTools.GetScaleName(totalNewWaiting);
        }
    }

    /// <summary>
    /// Stage 1 opens the investor window, stage 2 performs the reset, and stage 3 closes the window
    /// and recomputes the waiting investors.
    /// </summary>
    public void Reset(int stage)
    {
        if (stage == 1)
        {
            investorWindow.SetActive(true);
        }

        if (stage == 2)
        {
            // totalNewWaiting is only current if GetInvestors has already run. Fewer than one
            // waiting investor means no reset happens.
            double difference = Double.Parse(totalNewWaiting.ToString());

            if(difference >= 1)
            {
                print("Reset");

                //Reset It All
                string path1 = Path.Combine(Application.persistentDataPath + "/" + industry.ToString(), "BusinessStates");
                //BusinessStates
                
                if (Directory.Exists(path1))
                {
                    // Deleting the saved business, manager and upgrade states for this industry
                    // makes LoadBusinessInfoAndSetupUI find null states and reset each business on
                    // the next load.
                    Directory.Delete(path1, true);
                }

                string path2 = Path.Combine(Application.persistentDataPath + "/" + industry.ToString(), "ManagerStates");
                //ManagerStates

                if (Directory.Exists(path2))
                {
                    Directory.Delete(path2, true);
                }

                string path3 = Path.Combine(Application.persistentDataPath + "/" + industry.ToString(), "UpgradeStates");
                //UpgradeStates

                if (Directory.Exists(path3))
                {
                    Directory.Delete(path3, true);
                }

                // totalMoney is kept. Money restarts at 1 and session earnings at 0, and Save runs
                // before the scene reload so that Awake reads these new values.
                currentInvestors += totalNewWaiting;
                money = 1;
                sessionMoney = 0;
                Save();
                
                SceneManager.LoadScene("MainScene");
            }
            else
            {
                print("Not Enough Investors");
                MessageBox("No Investors", "There are currently no investors looking to invest in you\nKeep earning to get them interested!");
            }
        }

        if (stage == 3)
        {
            investorWindow.SetActive(false);
            GetInvestors();
        }
    }

    /// <summary>
    /// Regaining focus recomputes offline earnings and losing focus saves. Both are skipped while
    /// the double-income ad is playing.
    /// </summary>
    void OnApplicationFocus(bool focusStatus)
    {
        
        if (focusStatus == true)
        {
            if (doubleIncomeCheck == false)
            {
                BackFromPause();
            }
        }
        else if (focusStatus == false)
        {
            if(doubleIncomeCheck == false)
            {
                Save();
            }
        }
    }
    

    //On close
    void OnApplicationQuit()
    {
        // Saves money, time, investors, coins and multiplier. Per-business state is not written
        // here.
        Save();
    }


    //Message Box

    public void MessageBox(string title, string message)
    {
        // Reuses the single message box, so a second call replaces the text of the first.
        messageBox.SetActive(true);
        messageTitle.text = title;
        messageText.text = message;
    }



    //Industries

    public void CheckIndustries()
    {
        // Only Food and Sports are checked. The current industry's button gets btnColors[1] and is
        // disabled, and a locked industry shows its price instead of "Go Here". Retail always
        // shows "Go Here" from the other two.
        bool cateringBool = MenuTools.LoadIndustry("Food");
        bool sportsBool = MenuTools.LoadIndustry("Sports");
        
        if(industry == WhatIndustry.Stores)
        {
            retailBtn.image.color = btnColors[1];
            cateringBtn.image.color = btnColors[0];
            sportsBtn.image.color = btnColors[0];

            retailBtn.interactable = false;

            retailBtnText.text = "You Are Here";

            if (cateringBool == true)
            {
                cateringBtnText.text = "Go Here";
            }
            else
            {
                cateringBtnText.text = "$100T";
            }

            if(sportsBool == true)
            {
                sportsBtnText.text = "Go Here";
            }
            else
            {
                sportsBtnText.text = "$100S";
            }
        }
        else if(industry == WhatIndustry.Food)
        {
            retailBtn.image.color = btnColors[0];
            cateringBtn.image.color = btnColors[1];
            sportsBtn.image.color = btnColors[0];

            cateringBtn.interactable = false;

            cateringBtnText.text = "You Are Here";

            retailBtnText.text = "Go Here";

            if (sportsBool == true)
            {
                sportsBtnText.text = "Go Here";
            }
            else
            {
                sportsBtnText.text = "$100S";
            }
        }
        else if(industry == WhatIndustry.Sports)
        {
            retailBtn.image.color = btnColors[0];
            cateringBtn.image.color = btnColors[0];
            sportsBtn.image.color = btnColors[1];

            sportsBtn.interactable = false;

            sportsBtnText.text = "You Are Here";

            retailBtnText.text = "Go Here";

            if (cateringBool == true)
            {
                cateringBtnText.text = "Go Here";
            }
            else
            {
                cateringBtnText.text = "$100T";
            }
        }
    }

    /// <summary>
    /// Save runs before industry changes because it writes under the current industry's key;
    /// switching first would store these values under the new industry.
    /// </summary>
    public void OpenRetail()
    {
        instance.Save();
        instance.BusinessSave();
        industry = WhatIndustry.Stores;
        SceneManager.LoadScene("MainScene");
    }

    /// <summary>
    /// If the industry is locked, BuyCatering runs instead. On success it calls back here, where
    /// the unlocked branch saves and switches.
    /// </summary>
    public void OpenCatering()
    {
        bool cateringBool = MenuTools.LoadIndustry("Food");
        if (cateringBool == true)
        {
            print("Clicked");
            instance.Save();
            instance.BusinessSave();
            industry = WhatIndustry.Food;
            SceneManager.LoadScene("MainScene");
        }
        else
        {
            BuyCatering();
        }
    }

    public void BuyCatering()
    {
        // The amount checked and deducted is 100000000000000, which the message shows as $100T.
        // The money is deducted before OpenCatering saves, so the reduced amount is stored under
        // the old industry.
        if (HasEnoughMoney("100000000000000")) {
            LoseMoney("100000000000000");
            MenuTools.SaveIndustry(true, "Food");
            OpenCatering();
        }
        else
        {
            MessageBox("Insufficient Funds", "You insufficient funds to invest into the catering industry\nSave up $100T before trying again");
        }
    }
    
    public void OpenSports()
    {
        bool sportsBool = MenuTools.LoadIndustry("Sports");

        if (sportsBool == true)
        {
            instance.Save();
            instance.BusinessSave();
            industry = WhatIndustry.Sports;
            SceneManager.LoadScene("MainScene");
        }
        else
        {
            BuySports();
        }
    }

    /// <summary>
    /// Works like BuyCatering, with the larger amount shown to the player as $100S.
    /// </summary>
    public void BuySports()
    {
        if (HasEnoughMoney("100000000000000000000000"))
        {
            LoseMoney("100000000000000000000000");
            MenuTools.SaveIndustry(true, "Sports");
            OpenSports();
        }
        else
        {
            MessageBox("Insufficient Funds", "You insufficient funds to invest into the sports industry\nSave up $100S before trying again");
        }
    }

	/// <summary>
	/// Sets the visibility, but Update resets it on the next frame from canAffordMan.
	/// </summary>
	public void ManagerWarning(bool _on) {
		if (_on == true) {
			print ("_on = true");
			managerWarning.SetActive (true);
		} else {
			print ("_on = false");
			managerWarning.SetActive (false);
		}
	}

	/// <summary>
	/// As with ManagerWarning, Update resets this on the next frame from canAffordUp.
	/// </summary>
	public void UpgradeWarning(bool _on) {
		if (_on == true) {
			upgradeWarning.SetActive (true);
		} else {
			upgradeWarning.SetActive (false);
		}
	}

    /// <summary>
    /// Shows the Unity Ads rewarded placement. The reward is decided in Timed2xMultiplierResult.
    /// </summary>
    public void Timed2xMultiplier()
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = Timed2xMultiplierResult;
        Advertisement.Show("rewardedVideo", options);
    }

    void Timed2xMultiplierResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            Debug.Log("Video completed - Offer a reward to the player");

            // A finished video sets the end time to now plus 4 hours, stores it and reloads it, so
            // Update starts the countdown and turns boost2x on the next frame. A skipped or failed
            // video grants nothing.
            DateTime tEnd = System.DateTime.Now;
            tEnd = tEnd.AddHours(4);
            TimeTools.SaveTime2(tEnd);
            savedTime = TimeTools.LoadTime2();
            MessageBox("2x Multiplier Added", "Whoo hoo!\nYou have received your reward!\nTake advantage of it right now!");
        }
        else if (result == ShowResult.Skipped)
        {
            Debug.LogWarning("Video was skipped - Do NOT reward the player");
            MessageBox("Video Skipped", "We have detected that the video ad has been skipped, please watch it in full to receive your reward");
        }
        else if (result == ShowResult.Failed)
        {
            Debug.LogError("Video failed to show");
            MessageBox("Video Failed", "Unfortunately we are unable to provide a video ad at this moment in time, please try again");
        }
    }

    public void DoubleIncome()
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = DoubleIncomeResult;
        // Set before the ad shows so that OnApplicationFocus skips save and recompute while the ad
        // covers the game.
        doubleIncomeCheck = true;
        Advertisement.Show("rewardedVideo", options);
    }

    void DoubleIncomeResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            Debug.Log("Video completed - Offer a reward to the player");
            
            // Pays double the multiplied offline amount instead of CloseStartUpScreen's single
            // payout. For example, 500 offline with a multiplier of 2 pays 2000, and the box shows
            // 1000 and 2000. A skipped or failed video pays nothing and leaves the startup screen
            // open.
            money += newEarnedOffline * multiplyer * 2;
            totalMoney += newEarnedOffline * multiplyer * 2;
            sessionMoney += newEarnedOffline * multiplyer * 2;
            ui.CloseStartUpScreen();
            doubleIncomeCheck = false;
            doubleBox.SetActive(true);
            doubleFrom.text = "$" + MoneyTools.GetFormatedMoneyText(newEarnedOffline * multiplyer) + MoneyTools.GetScaleName(newEarnedOffline * multiplyer) + "";
            doubleTo.text = "$" + MoneyTools.GetFormatedMoneyText(newEarnedOffline * multiplyer * 2) + MoneyTools.GetScaleName(newEarnedOffline * multiplyer * 2) + "";
        }
        else if (result == ShowResult.Skipped)
        {
            Debug.LogWarning("Video was skipped - Do NOT reward the player");
            doubleIncomeCheck = false;
            MessageBox("Video Skipped", "We have detected that the video ad has been skipped, please watch it in full to receive your reward");
        }
        else if (result == ShowResult.Failed)
        {
            Debug.LogError("Video failed to show");
            doubleIncomeCheck = false;
            MessageBox("Video Failed", "Unfortunately we are unable to provide a video ad at this moment in time, please try again");
        }
    }

    /// <summary>
    /// Runs once FB.Init finishes. It logs an activation only if initialization succeeded.
    /// </summary>
    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    /// <summary>
    /// Freezes game time while the Facebook SDK hides the game, and restores normal speed when the
    /// game is shown again.
    /// </summary>
    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    //You can use the ShareCallback delegate to log any share clicks that are from ShareDialog calls, which don't need extended permissions.
    private void ShareCallback(IShareResult result)
    {
        // A cancelled share or an error only logs. Both success branches give 5 coins once,
        // guarded by a PlayerPrefs flag that is set to 1 after the first reward, and QuickSave
        // stores the coins immediately.
        if (result.Cancelled || !String.IsNullOrEmpty(result.Error))
        {
            Debug.Log("ShareLink Error: " + result.Error);
        }
        else if (!String.IsNullOrEmpty(result.PostId))
        {
            // Print post identifier of the shared content
            Debug.Log(result.PostId);
            if (PlayerPrefs.GetInt("jds8a2d") == 0)
            {
                print("Test");
                coins += 5;
                QuickSave();
                PlayerPrefs.SetInt("jds8a2d", 1);
            }
            print("Test2 - " + PlayerPrefs.GetInt("jds8a2d"));
        }
        else
        {
            // Share succeeded without postID
            Debug.Log("ShareLink success!");
            if (PlayerPrefs.GetInt("jds8a2d") == 0)
            {
                print("Test");
                coins += 5;
                QuickSave();
                PlayerPrefs.SetInt("jds8a2d", 1);
            }
            print("Test2 - " + PlayerPrefs.GetInt("jds8a2d"));
        }
    }
}
