/*
 * Drives the whole game through Player, much as a person at the console would, and checks money,
 * stores, boxes and saved values after each step. Every test gets a fresh save folder from the
 * constructor, then usually seeds starting money, launches, and sends typed lines that Player
 * turns into clicks, keys, focus changes or timed frames. The game lives in statics shared by
 * Player, GameManager and the UI, so tests run one at a time. A second Launch or Restart inside
 * one test reopens the game on the same save folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using BigNumber;
using CapitalistTools;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

//The game as the start joins it: each test launches it in a save folder of its own and clicks
public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so this runs before each one.
    /// </summary>
    public GameTests()
    {
        // A new GUID folder under temp means saves from earlier tests or runs are never loaded
        // here.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "bt2-" + Guid.NewGuid());
        Environment.SetEnvironmentVariable("UNITY_ADS_RESULT", null);
    }

    static GameManager Game => GameManager.instance;

    static GameManager Launch(string money = "1")
    {
        // Saves the starting money under the current industry's name before Player.Launch loads
        // it; the value must be whole digits, as StdBigNumber parses it with BigInteger.Parse.
        MoneyTools.SaveMoney(new StdBigNumber(money), GameManager.industry.ToString());
        Player.Launch();
        return Game;
    }

    static void Restart()
    {
        // Sends OnApplicationQuit before launching again, so state is saved and then read back
        // from the same folder, like closing and reopening the game.
        Player.Quit();
        Player.Launch();
    }

    static void Do(params string[] lines)
    {
        // Lines run in order through Player.Do, which does not catch, so a bad line fails the test
        // instead of printing a message as Main would.
        foreach (string line in lines) Player.Do(line);
    }

    static BusinessUIElement Store(string name) => GameObject.Find(name).GetComponent<BusinessUIElement>();

    static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

    /// <summary>
    /// Searches GameObject.all rather than Find, so hidden objects are found too; Single throws if
    /// no object or several carry the name.
    /// </summary>
    static bool Shown(string name) => GameObject.all.Single(g => g.name == name).activeSelf;

    [Fact]
    public void FirstLaunchLoadsDefaultsAndListsTheIndustry()
    {
        // No money is seeded, so the asserted "1" and the other values are the game's own
        // first-launch defaults.
        Player.Launch();
        Assert.Equal("1", GameManager.money.ToString());
        Assert.Equal(new[] { "0", "1", "0", "0" }, new[] { Game.totalMoney, GameManager.multiplyer, GameManager.coins, Game.currentInvestors }.Select(n => n.ToString()));
        Assert.False(MenuTools.LoadIndustry("Food"));
        Assert.Equal("Retail", Text("industryText"));
        Assert.Equal("CornerShop, BookStore, Boutique", Text("storesList"));
        Assert.Equal("CornerShop $1, BookStore $60, Boutique $720", Text("unlocksList"));
        Assert.Equal(new[] { "CornerShopManager", "BookStoreManager", "BoutiqueManager" }, Game.canAffordMan.Select(m => m.name));
        Assert.Equal(new[] { "CornerShopTills", "BookStoreShelves", "LoyaltyCards" }, Game.canAffordUp.Select(u => u.name));
    }

    [Fact]
    public void LaunchesAreCountedForTheFacebookAndRateMeBoxes()
    {
        Player.Launch();
        Player.Launch();
        Assert.False(Shown("facebookBox"));
        Player.Launch();
        Assert.True(Shown("facebookBox"));
        Player.Launch();
        Assert.False(Shown("rateMeBox"));
        Player.Launch();
        Assert.True(Shown("rateMeBox"));
        Do("GameManager RateRemind");
        Assert.False(Shown("rateMeBox"));
        Assert.Equal(0, PlayerPrefs.GetInt("Waiting"));
    }

    [Fact]
    public void MoneyTextScalesByThousandsWithShortSuffixes()
    {
        MoneyTools.LoadScales();
        // "1234567" becomes "$1.23M": thousands are grouped into a suffix and two decimals are
        // kept, while 999 stays below the first scale.
        string Say(string n) => MoneyTools.GetMoneyText(new StdBigNumber(n));
        Assert.Equal("$999", Say("999"));
        Assert.Equal("$1.23M", Say("1234567"));
        Assert.Equal("$100.00T", Say("100000000000000"));
        Assert.Equal("$100.00S", Say("100000000000000000000000"));
    }

    [Fact]
    public void StoreBuysOpensWorksAndEarnsOneCyclePerClick()
    {
        Launch("1");
        // Work comes before Buy, while the store is not yet owned; money is 0 afterwards, so the
        // single dollar went to the purchase.
        Do("CornerShop Work", "CornerShop Buy");
        Assert.True(Store("CornerShop").info.state.isOwned);
        Assert.Equal("0", GameManager.money.ToString());
        Assert.Equal("BookStore $60, Boutique $720", Text("unlocksList"));
        // "wait 0.5" runs Ceiling(0.5 × 10) = 5 frames of 0.1 s, too short for a cycle; "wait 2"
        // then adds 20 more frames and one dollar arrives.
        Do("CornerShop Work", "wait 0.5");
        Assert.Equal("0", GameManager.money.ToString());
        Do("wait 2");
        Assert.Equal("1", GameManager.money.ToString());
        Assert.Equal("$1", Text("totalMoneyEarned"));
    }

    [Fact]
    public void MultiBuyCyclesAndBuysWhileAffordableAtAGrowingPrice()
    {
        Launch("200");
        string[] steps = { "x10", "x100", "Max", "x1" };
        foreach (string step in steps)
        {
            Do("GameManager MultiBuy");
            Assert.Equal(step, Text("multibuyText"));
        }
        // The fifth MultiBuy click wraps back to x10, and Boutique's multibuy shows the setting
        // reaches every store; 200 − 71 = 129 is spent on two BookStores, so the second costs more
        // than the first's 60.
        Do("GameManager MultiBuy", "BookStore Buy");
        Assert.Equal(10, Store("Boutique").multibuy);
        Assert.Equal(2, Store("BookStore").info.state.owned);
        Assert.Equal("71", GameManager.money.ToString());
    }

    [Fact]
    public void HiredManagerRunsItsStoreAndLeavesTheOffer()
    {
        // With 999 the hire does nothing and all three managers stay offered; the test then
        // relaunches with 1001 on the same save.
        Launch("999");
        Do("CornerShopManager Hire");
        Assert.Equal("999", GameManager.money.ToString());
        Assert.Equal(3, Game.canAffordMan.Count);
        Launch("1001");
        // One 0.1 s frame lets Update run once, which raises the manager warning.
        Do("wait 0.1");
        Assert.True(Shown("managerWarning"));
        // "wait 3" is 30 frames, during which the hired manager keeps the store cycling; money
        // ends at 3.
        Do("CornerShopManager Hire", "CornerShop Buy", "wait 3");
        Assert.Equal("3", GameManager.money.ToString());
        Assert.False(Shown("CornerShopManager"));
        Assert.Equal("BookStoreManager", Game.canAffordMan[0].name);
        Assert.False(Shown("managerWarning"));
    }

    [Fact]
    public void UpgradeMultipliesItsStoreOrEveryStore()
    {
        Launch("1250000");
        Do("wait 0.1");
        Assert.True(Shown("upgradeWarning"));
        Do("CornerShopTills Buy");
        // CornerShopTills triples only CornerShop; LoyaltyCards then triples every store, so the
        // sorted multipliers are 1 × 3, 1 × 3 and 3 × 3 = 9.
        Assert.Equal(3f, Store("CornerShop").info.state.currentRevenueMultiplier);
        Assert.Equal(1f, Store("BookStore").info.state.currentRevenueMultiplier);
        Do("LoyaltyCards Buy", "wait 0.1");
        Assert.Equal(new[] { 3f, 3f, 9f }, Game.businessGOs.Select(g => g.GetComponent<BusinessUIElement>().info.state.currentRevenueMultiplier).OrderBy(m => m));
        Assert.Equal("BookStoreShelves", Game.canAffordUp.Single().name);
        Assert.False(Shown("upgradeWarning"));
    }

    [Fact]
    public void AwayEarningsOfManagedStoresAreShownAndPaidOnceOrTwice()
    {
        Launch("1001");
        Do("CornerShopManager Hire", "CornerShop Buy", "focus false");
        // Two real seconds pass while the game is out of focus, so the managed store earns at
        // least two cycles away.
        Thread.Sleep(2100);
        Do("focus true");
        StdBigNumber earned = GameManager.newEarnedOffline;
        Assert.True(earned.CompareTo(2) >= 0);
        Assert.True(Shown("startUpScreen"));
        Assert.Equal(MoneyTools.GetMoneyText(earned), Text("offlineEarnings"));
        Do("GameManager CloseStartUpScreen");
        Assert.False(Shown("startUpScreen"));
        // Closing the start-up screen pays the away earnings once, so the money text equals them;
        // DoubleIncome then adds 2 × earned, giving 3 × earned in all.
        Assert.Equal(MoneyTools.GetMoneyText(earned), Text("moneyText"));
        StdBigNumber total = Game.totalMoney;
        Do("GameManager DoubleIncome");
        Assert.Equal((earned * 3).ToString(), GameManager.money.ToString());
        Assert.Equal((total + earned * 2).ToString(), Game.totalMoney.ToString());
        Assert.Equal(MoneyTools.GetMoneyText(earned * 2), Text("doubleTo"));
        Environment.SetEnvironmentVariable("UNITY_ADS_RESULT", "Skipped");
        // With the ad skipped and no time passing out of focus, nothing new is earned away.
        Do("GameManager DoubleIncome", "focus false", "focus true");
        Assert.Equal("0", GameManager.newEarnedOffline.ToString());
    }

    [Fact]
    public void FastForwardPaysManagedStoresAtOnce()
    {
        Launch("61");
        // After 60 + 1 spent the money is 0, and with no manager a day of fast forward still
        // leaves 0.
        Do("BookStore Buy", "CornerShop Buy", "GameManager FastFoward 86400");
        Assert.Equal("0", GameManager.money.ToString());
        Launch("1001");
        Do("CornerShopManager Hire", "CornerShop Buy", "GameManager FastFoward 14400");
        // With a manager, 14400 s pays one dollar per second: 14400 s is 4 hours, shown as
        // $14.40K.
        Assert.Equal("14400", GameManager.money.ToString());
        Assert.Contains("4 hours into the future and have instantly earnt\n<color=#1ACC33FF>$14.40K", Text("messageText"));
    }

    [Fact]
    public void InvestorsResetTheIndustryAndAddTwoPercentEach()
    {
        Launch("100");
        // With no lifetime earnings, both resets bring up the No Investors message.
        Do("CornerShop Buy", "GameManager Reset 1", "GameManager Reset 2");
        Assert.True(Shown("investorWindow"));
        Assert.Equal("No Investors", Text("messageTitle"));
        MenuTools.SaveMoney(new StdBigNumber("1000000000000000"));
        MenuTools.SaveSessionMoney(new StdBigNumber("1000000000000000"), "Stores");
        Launch("1");
        Do("GameManager GetInvestors", "GameManager Reset 3");
        // Reset 3 only closes the investor window; the 150 investors wait until Reset 2 resets the
        // industry.
        Assert.Equal("150", Text("waitingInvestment"));
        Assert.False(Shown("investorWindow"));
        Do("GameManager Reset 2");
        Assert.Equal("150", Game.currentInvestors.ToString());
        Assert.Equal("1", GameManager.money.ToString());
        Assert.False(Store("CornerShop").info.state.isOwned);
        Do("CornerShop Buy");
        // 150 investors at 2% each add 300%, so one CornerShop earns 1 × (1 + 3) = 4.
        Assert.Equal("4", Store("CornerShop").Revenue().ToString());
    }

    [Fact]
    public void FreeInvestorsTakeEffectWithoutAReset()
    {
        MenuTools.SaveMoney(new StdBigNumber("1000000000000000"));
        MenuTools.SaveSessionMoney(new StdBigNumber("1000000000000000"), "Stores");
        Launch("1");
        Do("CornerShop Buy", "GameManager GetInvestors", "GameManager FreeInvestors");
        Assert.Equal("4", Store("CornerShop").Revenue().ToString());
        Assert.Equal("Free Investment", Text("messageTitle"));
    }

    [Fact]
    public void BoostsMultiplyRevenueAndSpeedAndPaidBoostOutlastsARestart()
    {
        Launch("1");
        Do("CornerShop Buy", "GameManager ProfitBoost 5", "GameManager SpeedBoost 4");
        Assert.Equal("5", Store("CornerShop").Revenue().ToString());
        // SpeedBoost 4 shortens the cycle to a quarter, 0.25.
        Assert.Equal(0.25f, Store("CornerShop").info.state.revenueProgressBarTime);
        Do("GameManager PaidBoost");
        Assert.False(Shown("watchAdButton"));
        Restart();
        Assert.True(UIManager.paid2xOn);
        Assert.False(Shown("watchAdButton"));
        // The paid boost survives the restart and doubles the profit boost's 5 to 10.
        Assert.Equal("10", Store("CornerShop").Revenue().ToString());
    }

    [Fact]
    public void AdTimerDoublesRevenueWhileItRuns()
    {
        Launch("1");
        Do("CornerShop Buy", "GameManager Timed2xMultiplier");
        Assert.True(Store("CornerShop").boost2x);
        // The timer text begins just under four hours, seconds after the ad finished.
        Assert.StartsWith("03:59:5", Text("watchTimerText"));
        Assert.Equal("2", Store("CornerShop").Revenue().ToString());
        // Saving the current time through SaveTime2 before the restart leaves the boost off and
        // the timer at zero.
        TimeTools.SaveTime2(DateTime.Now);
        Restart();
        Assert.False(Store("CornerShop").boost2x);
        Assert.Equal("00:00:00", Text("watchTimerText"));
    }

    [Fact]
    public void SkippedOrFailedAdGivesNoBoost()
    {
        Launch("1");
        Environment.SetEnvironmentVariable("UNITY_ADS_RESULT", "Skipped");
        Do("GameManager Timed2xMultiplier");
        Assert.Equal("Video Skipped", Text("messageTitle"));
        Environment.SetEnvironmentVariable("UNITY_ADS_RESULT", "Failed");
        Do("GameManager Timed2xMultiplier");
        Assert.Equal("Video Failed", Text("messageTitle"));
        Assert.Equal("00:00:00", Text("watchTimerText"));
    }

    [Fact]
    public void RestartFindsEverythingAsItWasEachIndustryApart()
    {
        Launch("1250001");
        // "wait 1" is ten frames; "key Escape" sets Input.keyDown for the next frame, which ends
        // with Application.quitting set.
        Do("CornerShopManager Hire", "CornerShopTills Buy", "CornerShop Buy", "GameManager Share", "wait 1", "key Escape");
        Assert.True(Application.quitting);
        Restart();
        Assert.Equal("999003", GameManager.money.ToString());
        Assert.Equal(new[] { "3", "1", "5" }, new[] { Game.totalMoney, GameManager.multiplyer, GameManager.coins }.Select(n => n.ToString()));
        Assert.Equal(2, Game.canAffordMan.Count);
        Assert.Equal(2, Game.canAffordUp.Count);
        BusinessState shop = Store("CornerShop").info.state;
        Assert.True(shop.isOwned && shop.hasManager);
        Assert.Equal(3f, shop.currentRevenueMultiplier);
        // Another industry's saved money stays at 1, kept apart from Retail.
        Assert.Equal("1", MoneyTools.LoadMoney("Food").ToString());
    }

    [Fact]
    public void IndustriesAreBoughtOpenedAndKeepTheirOwnCash()
    {
        // One dollar more than $100T, enough for Catering but not Sports at $100S.
        Launch("100000000000001");
        Do("GameManager CheckIndustries", "GameManager OpenSports");
        Assert.Equal(new[] { "You Are Here", "$100T", "$100S" }, new[] { Text("retailBtnText"), Text("cateringBtnText"), Text("sportsBtnText") });
        Assert.False(GameObject.Find("retailBtn").GetComponent<Button>().interactable);
        Assert.Equal("Insufficient Funds", Text("messageTitle"));
        Do("GameManager OpenCatering");
        Assert.Equal(WhatIndustry.Food, GameManager.industry);
        Assert.Equal("Catering", Text("industryText"));
        // Each industry keeps its own money: Catering starts at 1, and Retail shows 1 when
        // reopened.
        Assert.Equal("1", GameManager.money.ToString());
        Assert.Equal("FoodTruck, Cafe, Restaurant", Text("storesList"));
        Do("GameManager CheckIndustries", "GameManager OpenRetail");
        Assert.Equal("Retail", Text("industryText"));
        Assert.Equal("1", GameManager.money.ToString());
        Do("GameManager OpenCatering");
        Assert.Equal("Catering", Text("industryText"));
    }

    [Fact]
    public void WarningsAndMessageBoxShowWhenAsked()
    {
        Launch("1");
        // These are called directly, not through Player.Do, so no frame runs between the call and
        // the check.
        Game.ManagerWarning(true);
        Game.UpgradeWarning(true);
        Assert.True(Shown("managerWarning") && Shown("upgradeWarning"));
        Game.ManagerWarning(false);
        Game.UpgradeWarning(false);
        Assert.False(Shown("managerWarning") || Shown("upgradeWarning"));
        // Click splits "Hi Two words" into at most as many parts as MessageBox has parameters, so
        // the last one takes the rest, "Two words".
        Do("GameManager MessageBox Hi Two words");
        Assert.True(Shown("messageBox"));
        Assert.Equal("Two words", Text("messageText"));
        // No component has SetActive, so Click falls back to the GameObject itself and converts
        // "false" to a bool.
        Do("messageBox SetActive false");
        Assert.False(Shown("messageBox"));
    }

    [Fact]
    public void RatingAndLikingOpenTheStorePages()
    {
        var printed = new StringWriter();
        // Captures console output, where the browser opening is printed instead of happening.
        Console.SetOut(printed);
        Launch("1");
        Do("GameManager RateGame", "GameManager LikeUs");
        Assert.Equal(1, PlayerPrefs.GetInt("Rated"));
        Assert.Contains("Opening https://play.google.com/store/apps/details?id=com.PelnetorGames.BusinessTycoon2", printed.ToString());
        Assert.Contains("Opening https://www.facebook.com/PelnetorGames/", printed.ToString());
        PlayerPrefs.SetInt("Rated", 0);
        // NoRate sets Rated back to 1 after the test cleared it.
        Do("GameManager NoRate");
        Assert.Equal(1, PlayerPrefs.GetInt("Rated"));
    }

    [Fact]
    public void FirstShareGivesFiveCoinsOnce()
    {
        Launch("1");
        // The second share adds nothing: the coins stay at 5 and are saved as such.
        Do("GameManager Share", "GameManager Share");
        Assert.Equal("5", GameManager.coins.ToString());
        Assert.Equal("5", MenuTools.LoadCoins().ToString());
    }
}
