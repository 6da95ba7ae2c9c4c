/*
 * Plays the game scene through the same handlers a player's clicks, drops and keys reach, with one
 * test per job, and checks objects, needs, sounds and saved values afterwards. Each test starts on
 * the fresh scene built by the GameScene constructor and then only issues Do commands, steps Host
 * frames or writes PlayerPrefs before a Restart. Commands run in the order given and each "wait"
 * advances game time, so every assertion reads the scene at a known moment after an action. The
 * disposal check then fails any test in which a script threw.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test for each of the game's jobs, checking what the player sees and hears.</summary>
public class GameTests : GameScene
{
    [Fact]
    public void StartLeadsFromTheTitleIntoTheGameAfterTheDelay()
    {
        // Start runs here without the Restart the constructor pairs it with, so the test begins in
        // the scene Start itself loads, where Menu.StartGame is available.
        Program.Start(null);
        Do("Menu.StartGame");
        Assert.True(Find("Loading").activeInHierarchy);
        // The two waits bracket the start delay: Menu still exists at 0.4 seconds, and one second
        // after the 0.9 mark the KidBear animation is listed.
        Program.Wait(0.4f);
        Assert.NotNull(Find("Menu"));
        Program.Wait(0.5f);
        Assert.Contains("KidBear: animation", Do("wait 1", "show"));
        // A value under 50 shows the play need has begun draining in the game.
        Assert.True(Need(0).CurrentValue < 50);
    }

    [Fact]
    public void MenuButtonClosesTheOpenViewOrGoesBackToTheTitle()
    {
        // With only the wardrobe open, one press closes it straight back to the game view.
        Do("Wardrobe.ShowHideWardrobe", "MenuButton.OnDown");
        Assert.False(Find("SelectMenu").activeInHierarchy);
        Assert.True(Find("GameContainer").activeInHierarchy);
        // With a clothes selection open inside the wardrobe, a press steps back one level to
        // SelectMenu rather than to the game.
        Do("Wardrobe.ShowHideWardrobe", "Wardrobe.ShowHatSelect", "MenuButton.OnDown");
        Assert.False(Find("SelectContainer").activeInHierarchy);
        Assert.True(Find("SelectMenu").activeInHierarchy);
        // The first press closes the wardrobe, then the map is opened and a second press closes
        // it, which leaves the button in state 2.
        Do("MenuButton.OnDown", "Map.OpenHideMap", "MenuButton.OnDown");
        Assert.False(Find("Map").activeInHierarchy);
        Assert.Equal(2, MenuButton.I.state);
        // With nothing left open, a press returns to the title, whose listing begins with "Menu"
        // after 0.1 seconds.
        Do("MenuButton.OnDown", "wait 0.1");
        Assert.StartsWith("Menu", Do("show"));
    }

    [Fact]
    public void EachRoomTakesTheBearAndPlaysItsLoopAndQGoesBack()
    {
        // Indexed by room number. Null means no ambience clip, so the expected text stops at
        // "audio ". Room 0 is checked only by the Q step.
        string[] loops = { null, "KitchenAmbience", "ToiletAmbience", null };
        for (int room = 1; room < 4; room++)
        {
            Do("Rooms.Changeroom" + room, "wait 0.1");
            Assert.Equal(RoomController.I.RoomPositions[room].position, BearBehaviour.I.BearT.position);
            // Each room is compared with the visited one, so exactly one room may be active. For
            // room 2 the expected sequence is false, false, true, false.
            Assert.Equal(new[] { 0, 1, 2, 3 }.Select(r => r == room), RoomController.I.Rooms.Select(r => r.activeInHierarchy));
            Assert.Contains("LoopSource: audio " + (loops[room] != null ? loops[room] + " playing" : ""), Do("show"));
        }
        // Q returns the bear and the view to room 0 from any room.
        Do("key Q", "wait 0.1");
        Assert.True(RoomController.I.Rooms[0].activeInHierarchy);
        Assert.Equal(RoomController.I.RoomPositions[0].position, BearBehaviour.I.BearT.position);
    }

    [Fact]
    public void NeedsDrainAndFillOnlyInTheirRoomUnlessADependencyIsLow()
    {
        // Two seconds away from the kitchen leave the food need in 47.5 to 48.5. The FoodNeed bar
        // must show that value divided by 100, to two decimals.
        Do("wait 2");
        Assert.InRange(Need(1).CurrentValue, 47.5f, 48.5f);
        Assert.Equal(Need(1).CurrentValue / 100f, Get<UI2DSprite>("FoodNeed").fillAmount, 2);
        // Asking for food outside the kitchen fills nothing, so the value keeps falling below 48.
        Do("NeedsBar.Satis 1", "wait 1");
        Assert.True(Need(1).CurrentValue < 48);
        // In the kitchen the same request marks the need as being satisfied and lifts it above 55
        // within a second.
        Do("Rooms.Changeroom1", "NeedsBar.Satis 1", "wait 1");
        Assert.True(Need(1).isSatisfaction);
        Assert.True(Need(1).CurrentValue > 55);
        Do("Rooms.Changeroom3");
        // Food at 10 is the low dependency that should block sleeping.
        Need(1).CurrentValue = 10;
        // The refused sleep flashes only FoodDep, the dependency that is low, and leaves SleepDep
        // still.
        Do("NeedsBar.Satis 3", "wait 0.5");
        Assert.False(Need(3).isSatisfaction);
        Assert.True(Get<TweenColor>("FoodDep").enabled);
        Assert.False(Get<TweenColor>("SleepDep").enabled);
        // The flash stops on its own within two seconds.
        Do("wait 2");
        Assert.False(Get<TweenColor>("FoodDep").enabled);
        // Opening and closing the map returns to the game view. A fresh refused attempt then
        // starts the FoodDep flash again.
        Do("Map.OpenHideMap", "Map.OpenHideMap", "NeedsBar.Satis 3", "wait 0.5");
        Assert.True(Get<TweenColor>("FoodDep").enabled);
    }

    [Fact]
    public void MusicMakesTheBearDanceAndFillsPlayUntilItStops()
    {
        // The first switch starts dancing: animator state 1 with Action set, particles running,
        // and Dance1 or Dance2 on the loop source.
        Do("Playroom.SwitchMusic", "wait 1");
        Assert.Equal(1, BearBehaviour.I.Bear.GetInteger("State"));
        Assert.True(BearBehaviour.I.Bear.GetBool("Action"));
        Assert.True(Get<ParticleSystem>("Particles").isPlaying);
        Assert.Matches("LoopSource: audio Dance[12] playing", Do("show"));
        // One second of dancing lifts the play need above 55.
        Assert.True(Need(0).CurrentValue > 55);
        // The second switch undoes every part: the state, the particles, the loop and the
        // satisfaction flag.
        Do("Playroom.SwitchMusic", "wait 0.1");
        Assert.Equal(0, BearBehaviour.I.Bear.GetInteger("State"));
        Assert.False(Get<ParticleSystem>("Particles").isPlaying);
        Assert.False(AudioManager.I.loopSource.isPlaying);
        Assert.False(Need(0).isSatisfaction);
    }

    [Fact]
    public void FoodDroppedOnTheMouthIsChewedAndComesBackAsAnotherFood()
    {
        Do("Rooms.Changeroom1");
        // The sprite is kept before the drop so the test can show a different food takes its
        // place.
        Sprite eaten = Get<UI2DSprite>("Food2").sprite2D;
        // The dropped food must return under Grid, at once and with a new sprite, while the food
        // need starts filling.
        Do("drop Food2 Mouth", "wait 0.1");
        Assert.Same(Find("Grid").transform, Find("Food2").transform.parent);
        Assert.NotSame(eaten, Get<UI2DSprite>("Food2").sprite2D);
        Assert.True(Need(1).isSatisfaction);
        // At 0.8 seconds after the drop, blend shape 1 is near its full weight.
        Do("wait 0.7");
        Assert.InRange(BearBehaviour.I.BearMesh.GetBlendShapeWeight(1), 95, 100);
        // At 2.3 seconds one of the clips Chew1 to Chew4 has played, and the food need has passed
        // 70.
        Do("wait 1.5");
        Assert.Matches("heard: Chew[1-4]", Heard());
        Assert.True(Need(1).CurrentValue > 70);
        // By 3.3 seconds the eating flag is cleared.
        Do("wait 1");
        Assert.False(BearBehaviour.I.isEating);
    }

    [Fact]
    public void BelowSixtyTheBearGoesUntilTheToiletNeedIsFullThenFlushes()
    {
        // The toilet need starts below 60, so PeeAnim is accepted. Animator state 2 runs silently
        // for the first second.
        Do("Rooms.Changeroom2", "Rooms.PeeAnim", "wait 1");
        Assert.Equal(2, BearBehaviour.I.Bear.GetInteger("State"));
        Assert.Equal("heard: nothing", Heard());
        // At 5.5 seconds the need is full, the bear is back in state 0, and only then is Flush
        // heard.
        Do("wait 4.5");
        Assert.InRange(Need(2).CurrentValue, 99.5f, 100f);
        Assert.False(BearBehaviour.I.isPee);
        Assert.Equal(0, BearBehaviour.I.Bear.GetInteger("State"));
        Assert.Equal("heard: Flush", Heard());
    }

    [Fact]
    public void LightsOffPutTheBearToSleepUntilTheSleepNeedIsSatisfied()
    {
        // Switching the light off swaps the background and button sprites, hides DirectLight and
        // starts sleep satisfaction, with blend shape 0 above 50.
        Do("Rooms.Changeroom3", "Bedroom.SwitchLight", "wait 1");
        Assert.Equal("BedroomNight", Get<UI2DSprite>("Background").sprite2D.name);
        Assert.Equal("LightOff", Get<UIButton>("LightButton").normalSprite2D.name);
        Assert.False(Find("DirectLight").activeInHierarchy);
        Assert.True(BearBehaviour.I.isSleep);
        Assert.True(BearBehaviour.I.BearMesh.GetBlendShapeWeight(0) > 50);
        Assert.True(Need(3).isSatisfaction);
        // At 3.5 seconds sleep is satisfied, so day returns and the bear leaves sleep and goes
        // back to state 0.
        Do("wait 2.5");
        Assert.Equal("BedroomDay", Get<UI2DSprite>("Background").sprite2D.name);
        Assert.True(Find("DirectLight").activeInHierarchy);
        Assert.False(BearBehaviour.I.isSleep);
        Assert.Equal(0, BearBehaviour.I.Bear.GetInteger("State"));
    }

    [Fact]
    public void SatisfactionsEarnCoinsAndExperienceLevelUpAndGrowTheBear()
    {
        // Frames are stepped one at a time until the coins leave their starting 5000, so the
        // reward is read the moment it is paid.
        Do("Rooms.Changeroom1", "NeedsBar.Satis 1");
        while (Shop.currency == 5000) Host.Step(Program.Frame);
        // The reward is the gain rounded up. For example, beforeSatis 48.0 and CurrentValue 50.3
        // give 2.3, which becomes 3 coins and 3 experience.
        int reward = (int)Math.Ceiling(Need(1).CurrentValue - Need(1).beforeSatis);
        Assert.Equal(reward, Shop.currency - 5000);
        Assert.Equal(reward, BearAge.I.CurrentExperienceLerp);
        // A second later the level bar has filled partly, between 0.2 and 0.99.
        Do("wait 1");
        Assert.InRange(Get<UI2DSprite>("LevelBar").fillAmount, 0.2f, 0.99f);
        // After four more seconds level 2 is reached. The map is shown, the menu button is hidden
        // and LevelUp plays.
        Do("wait 4");
        Assert.Equal("2", BearAge.I.lvlLabel.text);
        Assert.True(Find("Map").activeInHierarchy);
        Assert.False(Find("MenuButton").activeInHierarchy);
        Assert.Equal("heard: LevelUp", Heard());
        // Once the map sequence ends, the menu button returns and the Mark sits on MarkSpot1.
        Do("wait 5.5");
        Assert.True(Find("MenuButton").activeInHierarchy);
        Assert.Equal(Find("MarkSpot1").transform.position, Find("Mark").transform.position);

        // Level 3 with 80 experience is saved before Restart, so the scene loads close to a
        // level-up.
        PlayerPrefs.SetInt("CurLvl", 3);
        PlayerPrefs.SetInt("CurExp", 80);
        Restart();
        // Five seconds after loading, level 4 is reached and the bear is replaced by JuniorBear.
        Do("wait 5");
        Assert.Equal(4, BearAge.I.CurrentLevel);
        Assert.True(Find("JuniorBear").activeInHierarchy);
        Assert.False(Find("KidBear").activeInHierarchy);
        Do("Rooms.Changeroom2");
        // At level 4 the second of the three toilets is the one shown.
        Assert.Equal(new[] { false, true, false }, BearAge.I.toilets.Select(t => t.activeInHierarchy));
        // After a restart without changed prefs, the label reads 5 within half a second, and
        // BearBehaviour drives the junior mesh.
        Restart();
        Do("wait 0.5");
        Assert.Equal("5", BearAge.I.lvlLabel.text);
        Assert.True(Find("JuniorBear").activeInHierarchy);
        Assert.Same(Get<SkinnedMeshRenderer>("JuniorMesh"), BearBehaviour.I.BearMesh);
        // Choosing the overall on the junior bear hides both its shirt and its shorts.
        Do("Wardrobe.ShowHideWardrobe", "Wardrobe.ShowOverallSelect", "Wardrobe.SwitchRight", "Wardrobe.ShowOverallSelect");
        Assert.True(Find("JuniorOverall").activeInHierarchy);
        Assert.False(Find("JuniorShirt1").activeInHierarchy || Find("JuniorShorts1").activeInHierarchy);
        // At level 10 the third toilet is shown.
        PlayerPrefs.SetInt("CurLvl", 10);
        Restart();
        Do("Rooms.Changeroom2");
        Assert.Equal(new[] { false, false, true }, BearAge.I.toilets.Select(t => t.activeInHierarchy));
    }

    [Fact]
    public void MapOpensAndHidesAndAfterABirthdayGiftScrollsToTheStage()
    {
        // The map toggles: it replaces GameContainer when opened and gives it back when hidden.
        Do("Map.OpenHideMap");
        Assert.True(Find("Map").activeInHierarchy);
        Assert.False(Find("GameContainer").activeInHierarchy);
        Do("Map.OpenHideMap");
        Assert.False(Find("Map").activeInHierarchy);
        Assert.True(Find("GameContainer").activeInHierarchy);
        // The same near-level-up prefs as in the growth test bring up the birthday gift, fully
        // opaque after six seconds.
        PlayerPrefs.SetInt("CurLvl", 3);
        PlayerPrefs.SetInt("CurExp", 80);
        Restart();
        Do("wait 6");
        Assert.Equal(1, Get<TweenAlpha>("Gift").value);
        // Map.Move scrolls for 3.5 seconds until the map's y equals StagePoint1's. The gift fades
        // out, Stage1 fades in and the menu button returns.
        Do("Map.Move", "wait 3.5");
        Assert.Equal(Find("StagePoint1").transform.position.y, Find("Map").transform.position.y);
        Assert.Equal(0, Get<TweenAlpha>("Gift").value);
        Assert.Equal(1, Get<TweenAlpha>("Stage1").value);
        Assert.True(Find("MenuButton").activeInHierarchy);
    }

    [Fact]
    public void SoundButtonMutesEverythingAndBack()
    {
        // One switch mutes both sources, sets the NGUI sound volume to 0 and shows SoundOff. A
        // second switch restores all three.
        Do("Audio.SwitchSounds");
        Assert.True(AudioManager.I.loopSource.mute && AudioManager.I.oneShotSource.mute);
        Assert.Equal(0, NGUITools.soundVolume);
        Assert.Equal("SoundOff", AudioManager.I.button.normalSprite2D.name);
        Do("Audio.SwitchSounds");
        Assert.False(AudioManager.I.loopSource.mute || AudioManager.I.oneShotSource.mute);
        Assert.Equal(1, NGUITools.soundVolume);
        Assert.Equal("SoundOn", AudioManager.I.button.normalSprite2D.name);
    }

    [Fact]
    public void WardrobeBrowsesWrappingAndDressesTheBearInTheChoice()
    {
        // Opening the wardrobe starts its own music on the loop source.
        Do("Wardrobe.ShowHideWardrobe");
        Assert.True(Find("SelectMenu").activeInHierarchy);
        Assert.Contains("LoopSource: audio WardrobeMusic playing", Do("show"));
        // SwitchRight from the worn KidShorts1 shows KidShorts2 in its place.
        Do("Wardrobe.ShowShortSelect", "Wardrobe.SwitchRight");
        Assert.True(Find("SelectContainer").activeInHierarchy);
        Assert.True(Find("KidShorts2").activeInHierarchy);
        Assert.False(Find("KidShorts1").activeInHierarchy);
        // A second SwitchRight wraps around to KidShorts1, so this list holds two shorts.
        Do("Wardrobe.SwitchRight");
        Assert.True(Find("KidShorts1").activeInHierarchy);
        // Stepping back to KidShorts2 and closing the selection keeps it in slot 2 of
        // CurrentClothes. Closing the wardrobe stops its music and lights WardrobeLight.
        Do("Wardrobe.SwitchLeft", "Wardrobe.ShowShortSelect", "Wardrobe.ShowHideWardrobe");
        Assert.Same(Find("KidShorts2"), URSelect.Instance.CurrentClothes[2]);
        Assert.True(Find("KidShorts2").activeInHierarchy);
        Assert.False(Find("KidShorts1").activeInHierarchy);
        Assert.True(Find("GameContainer").activeInHierarchy);
        Assert.False(AudioManager.I.loopSource.isPlaying);
        Assert.True(Find("WardrobeLight").activeInHierarchy);
        // After saving and restarting, WardrobeLight is off.
        Do("WardrobeButton.Save");
        Restart();
        Assert.False(Find("WardrobeLight").activeInHierarchy);
    }

    [Fact]
    public void ShopDialogBuysALockedItemAndUnlocksItsType()
    {
        // The second hat is locked behind a 3000 coin shop lock.
        Do("Wardrobe.ShowHideWardrobe", "Wardrobe.ShowHatSelect", "Wardrobe.SwitchRight");
        Assert.True(Find("ShopLock").activeInHierarchy);
        Assert.Equal("3000", Get<UILabel>("Price").text);
        // Buying takes the price from the starting 5000, leaving 2000. It also saves 1 under the
        // item's index key and makes KidHat3 available.
        Do("Shop.ShowShopLockDialog", "Shop.ShopLockDialogYes");
        Assert.Equal(2000, Shop.currency);
        Assert.Equal(1, PlayerPrefs.GetInt("lockitem_" + Get<LockItem>("KidHat2").itemIndex));
        Assert.True(Get<LockItem>("KidHat3").available);
        // After the purchase the reward dialog reads +3000, both locks are closed and Success
        // plays.
        Assert.Equal("+3000", Get<UILabel>("RewardAmount").text);
        Assert.False(Find("ShopLock").activeInHierarchy || Find("ShopLockDialog").activeInHierarchy);
        Assert.Equal("heard: Success", Heard());
    }

    [Fact]
    public void SimpleLockAsksForAVideoThatOnlyAWatchedVideoUnlocks()
    {
        // The second shirt is behind a simple lock, which asks for a video instead of coins.
        Do("Wardrobe.ShowHideWardrobe", "Wardrobe.ShowTShortSelect", "Wardrobe.SwitchRight");
        Assert.True(Find("SimpleLock").activeInHierarchy);
        // Answering yes without a watched video only plays Deny and closes the dialog, leaving the
        // saved flag at 0.
        Do("Shop.ShowSimpleLockDialog", "Shop.SimpleLockDialogYes");
        Assert.Equal("heard: Deny", Heard());
        Assert.False(Find("SimpleLockDialog").activeInHierarchy);
        string saved = "lockitem_" + Get<LockItem>("KidShirt2").itemIndex;
        Assert.Equal(0, PlayerPrefs.GetInt(saved));
        // A watched video report reaches the handler the shop attached after the constructor
        // cleared the ad events. That handler saves the unlock and hides the lock.
        AdMob.ReportVideoWatched();
        Assert.Equal(1, PlayerPrefs.GetInt(saved));
        Assert.False(Find("SimpleLock").activeInHierarchy);
    }

    [Fact]
    public void FreeRewardAddsAQuarterOfTheVideoRewardThatNoAdCanGive()
    {
        // The free reward is a quarter of the 2000 video reward: +500, taking 5000 to 5500.
        Do("Shop.SetTimeBasedItem FreeCoins", "Shop.ShowRewardDialog Free");
        Assert.Equal("+500", Get<UILabel>("RewardAmount").text);
        Do("Shop.RewardDialogYes");
        Assert.Equal("5500", Shop.currencyLabel.text);
        Assert.False(Find("RewardDialog").activeInHierarchy);
        Assert.Equal("heard: Success", Heard());
        // The video reward shows +2000. With no ad to show, yes plays Deny and the coins stay at
        // 5500.
        Do("Shop.SetTimeBasedItem VideoCoins", "Shop.ShowRewardDialog Video");
        Assert.Equal("+2000", Get<UILabel>("RewardAmount").text);
        Do("Shop.RewardDialogYes");
        Assert.Equal(5500, Shop.currency);
        Assert.False(Find("RewardDialog").activeInHierarchy);
        Assert.Equal("heard: Deny", Heard());
    }

    [Fact]
    public void CoinsAddUpShowAndAreLoadedOnRestart()
    {
        // 5000 plus 250 gives 5250 on the label. The same total is shown after Restart reloads the
        // saved coins.
        Do("Money.IncreaseMoney 250");
        Assert.Equal("5250", Shop.currencyLabel.text);
        Restart();
        Assert.Equal("5250", Shop.currencyLabel.text);
    }

    [Fact]
    public void LevelPanelsPulseAndYawnsSoundTheBearsAge()
    {
        TweenScale panel = BearAge.I.lvlPanels[0];
        // Half a second into the forward animation the first panel has grown to 1.1. At 1.2
        // seconds it is still running below 1.2.
        Do("Age.AnimateLvlPanelForward", "wait 0.5");
        Assert.Equal(1.1f, panel.value.x, 2);
        Do("wait 0.7");
        Assert.True(panel.enabled && panel.value.x < 1.2f);
        // At 2.2 seconds every panel has stopped, and the first is back between 1 and 1.01.
        Do("wait 1");
        Assert.DoesNotContain(BearAge.I.lvlPanels, p => p.enabled);
        Assert.InRange(panel.value.x, 1f, 1.01f);
        // Sounds heard within one listing are joined by ", " in the order they played.
        Do("KidBear.PlayYawn", "KidBear.PlayYawnSigh");
        Assert.Equal("heard: YawnYoung, Sigh", Heard());
        // At level 14 the old bear's yawn is used.
        PlayerPrefs.SetInt("CurLvl", 14);
        Restart();
        Do("OldBear.PlayYawn");
        Assert.Equal("heard: YawnOld", Heard());
    }

    [Fact]
    public void SoundPlayerPlaysRegisteredClipsLoopsAndSettings()
    {
        // PlayLoopSound takes a clip, a number and an optional name. A named loop gets its own
        // LoopSoundObject_ followed by that name.
        Do("Player.PlaySound Chew1", "Player.PlayLoopSound Sigh 0 wind");
        Assert.Equal("heard: Chew1", Heard());
        Assert.Contains("LoopSoundObject_wind: audio Sigh playing", Do("show"));
        // Stopping "wind" removes its object. Dance1 with 1 is still silent at 0.5 seconds and
        // playing at 1.1, so the number delays the start.
        Do("Player.StopLoopSound wind", "Player.PlayLoopSound Dance1 1", "wait 0.5");
        Assert.DoesNotContain("LoopSoundObject_wind", Do("show"));
        Assert.False(DorveVikPlayer.Instance.loopSoundSource.isPlaying);
        Do("wait 0.6");
        Assert.Contains("PlayerLoop: audio Dance1 playing", Do("show"));
        // The drums loop is created after muting and is still muted. Pitch goes to the main loop
        // source, and volume goes to the named wind loop.
        Do("Player.PlayLoopSound Sigh 0 wind", "Player.MuteSounds true", "Player.PlayLoopSound Dance2 0 drums", "Player.SetLoopPitch 2", "Player.SetLoopVolume 0.5");
        Assert.True(DorveVikPlayer.Instance.sources.All(s => s.mute));
        Assert.True(Get<AudioSource>("LoopSoundObject_wind").mute && Get<AudioSource>("LoopSoundObject_drums").mute);
        Assert.Equal(0, NGUITools.soundVolume);
        Assert.Equal(2, DorveVikPlayer.Instance.loopSoundSource.pitch);
        Assert.Equal(0.5f, Get<AudioSource>("LoopSoundObject_wind").volume);
        Do("Player.MuteSounds false");
    }
}
