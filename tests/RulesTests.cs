/*
 * Checks the limits and failure branches the game's jobs rest on: time text, need thresholds, the
 * no-money flag, indicator colours, the last level, prices, purchase conditions, currency
 * multipliers, wardrobe reverting and the sound player's refusals. Tests set need values directly,
 * or write PlayerPrefs and Restart when a value is read at load. The assembly attribute runs tests
 * one at a time, so tests sharing the static Host, Program and singletons never overlap.
 */
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The rules, branches and error paths that the game's jobs rest on.</summary>
public class RulesTests : GameScene
{
    [Fact]
    public void SecondsToTimeDropsSecondsOnlyAboveAnHour()
    {
        // 3725 seconds is 1h 2m 5s, shown as "1h:02m" without seconds. 125 seconds is "2m:05s".
        // Exactly 3600 stays in minutes as "60m:00s".
        Assert.Equal("1h:02m", RewardedVideoController.SecondsToTime(3725));
        Assert.Equal("2m:05s", RewardedVideoController.SecondsToTime(125));
        Assert.Equal("60m:00s", RewardedVideoController.SecondsToTime(3600));
    }

    [Fact]
    public void LightsStayOnFromSeventyAndTheBearGoesOnlyBelowSixty()
    {
        Do("Rooms.Changeroom3");
        // At 75, sleep is at least 70, so switching the light is refused and the light stays on.
        Need(3).CurrentValue = 75;
        Do("Bedroom.SwitchLight", "wait 0.1");
        Assert.True(Find("DirectLight").activeInHierarchy);
        Assert.False(Need(3).isSatisfaction);
        Do("Rooms.Changeroom2");
        // At 65 the toilet need is not below 60, so PeeAnim does nothing.
        Need(2).CurrentValue = 65;
        Do("Rooms.PeeAnim", "wait 0.1");
        Assert.False(BearBehaviour.I.isPee);
        Assert.NotEqual(2, BearBehaviour.I.Bear.GetInteger("State"));
    }

    [Fact]
    public void NoMoneySatisfactionGivesNeitherCoinsNorExperience()
    {
        // With noMoney set, the need still fills above 75 in 3.5 seconds, but coins stay at 5000
        // and experience at 0.
        Need(1).noMoney = true;
        Do("Rooms.Changeroom1", "NeedsBar.Satis 1", "wait 3.5");
        Assert.True(Need(1).CurrentValue > 75);
        Assert.Equal(5000, Shop.currency);
        Assert.Equal(0, BearAge.I.CurrentExperienceLerp);
    }

    [Fact]
    public void IndicatorTurnsGreenAboveEightyYellowAboveThirtyElseRed()
    {
        Need(2).CurrentValue = 90;
        Do("wait 1.1");
        // Colours are compared as text, which compares rounded components rather than exact
        // floats.
        Assert.Equal(new Color(0.27f, 1f, 0.1f).ToString(), Get<TweenColor>("ToiletNeed").value.ToString());
        // Exactly 80 is not above 80, so the colour is yellow. Exactly 30 in the next step gives
        // red.
        Need(2).CurrentValue = 80;
        Do("wait 0.1");
        Assert.Equal(new Color(1f, 0.85f, 0.1f).ToString(), Get<TweenColor>("ToiletNeed").value.ToString());
        Need(2).CurrentValue = 30;
        Do("wait 0.1");
        Assert.Equal(new Color(1f, 0.2f, 0.1f).ToString(), Get<TweenColor>("ToiletNeed").value.ToString());
    }

    [Fact]
    public void LevelFourteenIsTheLastLevel()
    {
        // Level 14 with 1000 experience shows no level-up after five seconds: the level stays 14
        // and the map stays hidden.
        PlayerPrefs.SetInt("CurLvl", 14);
        PlayerPrefs.SetInt("CurExp", 1000);
        Restart();
        Do("wait 5");
        Assert.Equal(14, BearAge.I.CurrentLevel);
        Assert.Equal(15, Shop.currentLevel);
        Assert.False(Find("Map").activeInHierarchy);
    }

    [Fact]
    public void ShopPricesGrowWithEachShopItemOfAListAndItsMultiplier()
    {
        // The second and third hats cost 3000 and 4750, and the third shirt costs 3000.
        Assert.Equal(3000, Get<LockItem>("KidHat2").price);
        Assert.Equal(4750, Get<LockItem>("KidHat3").price);
        Assert.Equal(3000, Get<LockItem>("KidShirt3").price);
        Assert.Equal(12, Get<LockItem>("KidShirt1").itemIndex);
    }

    [Fact]
    public void BuyingNeedsBothTheCoinsAndTheLevel()
    {
        // Two steps right reach the third shirt, which at level 1 needs level 3, so yes only plays
        // Deny.
        Do("Wardrobe.ShowHideWardrobe", "Wardrobe.ShowTShortSelect", "Wardrobe.SwitchRight", "Wardrobe.SwitchRight");
        Assert.True(Find("LevelLock").activeInHierarchy);
        Assert.Equal("3", Get<UILabel>("LevelNeeded").text);
        Do("Shop.ShopLockDialogYes");
        Assert.Equal("heard: Deny", Heard());
        // At level 2 with 2999 coins the shop lock shows, but one coin short is still refused.
        // With 3000 the purchase leaves exactly 0.
        PlayerPrefs.SetInt("CurLvl", 2);
        PlayerPrefs.SetInt("shopcurrency", 2999);
        Restart();
        Do("Wardrobe.ShowHideWardrobe", "Wardrobe.ShowTShortSelect", "Wardrobe.SwitchRight", "Wardrobe.SwitchRight");
        Assert.True(Find("ShopLock").activeInHierarchy);
        Do("Shop.ShopLockDialogYes");
        Assert.Equal("heard: Deny", Heard());
        Do("Money.IncreaseMoney 1", "Shop.ShopLockDialogYes");
        Assert.Equal(0, Shop.currency);
        Assert.True(Get<LockItem>("KidShirt3").available);
    }

    [Fact]
    public void AddCurrencyMultipliesOnlyByAnItemIndexInRange()
    {
        // Index 1 scales 500 to 625. Index 7 and no index both pay 500. That totals 1625 on top of
        // 5000, which is 6625.
        Assert.Equal(625, Shop.AddCurrency(500, 1));
        Assert.Equal(500, Shop.AddCurrency(500, 7));
        Assert.Equal(500, Shop.AddCurrency(500));
        Assert.Equal(6625, Shop.currency);
    }

    [Fact]
    public void ClosingOnALockedItemShowsTheWornClothesAgain()
    {
        // Closing the selection on the locked KidHat2 shows the worn KidHat1 again, keeps it in
        // slot 0 and hides the lock.
        Do("Wardrobe.ShowHideWardrobe", "Wardrobe.ShowHatSelect", "Wardrobe.SwitchRight", "Wardrobe.ShowHatSelect");
        Assert.True(Find("KidHat1").activeInHierarchy);
        Assert.False(Find("KidHat2").activeInHierarchy);
        Assert.Same(Find("KidHat1"), URSelect.Instance.CurrentClothes[0]);
        Assert.False(Find("ShopLock").activeInHierarchy);
    }

    [Fact]
    public void AnOverallHidesShirtAndShortsAndNoOverallBringsThemBack()
    {
        // Choosing KidOverall hides the first shirt and shorts.
        Do("Wardrobe.ShowHideWardrobe", "Wardrobe.ShowOverallSelect", "Wardrobe.SwitchRight", "Wardrobe.ShowOverallSelect");
        Assert.True(Find("KidOverall").activeInHierarchy);
        Assert.False(Find("KidShirt1").activeInHierarchy || Find("KidShorts1").activeInHierarchy);
        // Opening and closing the overall selection again leaves KidNoOverall in slot 3 and brings
        // back the shirt and shorts.
        Do("Wardrobe.ShowOverallSelect", "Wardrobe.ShowOverallSelect");
        Assert.Same(Find("KidNoOverall"), URSelect.Instance.CurrentClothes[3]);
        Assert.False(Find("KidOverall").activeInHierarchy);
        Assert.True(Find("KidShirt1").activeInHierarchy && Find("KidShorts1").activeInHierarchy);
    }

    [Fact]
    public void AnUnlockIsSavedByItemIndexAndOnlyForTheBoughtItem()
    {
        // After buying the second hat and restarting, only that hat stays available and the third
        // is locked again. The reward dialog now reads +2500.
        Do("Wardrobe.ShowHideWardrobe", "Wardrobe.ShowHatSelect", "Wardrobe.SwitchRight", "Shop.ShopLockDialogYes");
        Restart();
        Assert.True(Get<LockItem>("KidHat2").available);
        Assert.False(Get<LockItem>("KidHat3").available);
        Assert.Equal("+2500", Get<UILabel>("RewardAmount").text);
        Do("Wardrobe.ShowHideWardrobe", "Wardrobe.ShowHatSelect", "Wardrobe.SwitchRight");
        Assert.False(Find("ShopLock").activeInHierarchy);
    }

    [Fact]
    public void SoundPlayerIgnoresASecondLoopAndOnlyWarnsOfAnUnknownClip()
    {
        // While Dance1 loops on the player's source, a second PlayLoopSound leaves the Dance1 clip
        // in place.
        Do("Player.PlayLoopSound Dance1", "Player.PlayLoopSound Dance2");
        Assert.Equal("Dance1", DorveVikPlayer.Instance.loopSoundSource.clip.name);
        var console = new StringWriter();
        // Standard error is captured to read the warning, then reset to a fresh auto-flushing
        // stream.
        System.Console.SetError(console);
        Do("Player.PlaySound Success");
        System.Console.SetError(new StreamWriter(System.Console.OpenStandardError()) { AutoFlush = true });
        // "Success" is unknown to this player, so it only warns and nothing is heard.
        Assert.Contains("Can't find audioclip with name : Success", console.ToString());
        Assert.Equal("heard: nothing", Heard());
    }
}
