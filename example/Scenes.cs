// The game's two scenes, built in code as Unity would load them from the scene files: the objects,
// their components and the values set in the inspector. Art and sound are blank placeholders that
// carry only a name.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Each builder runs inside Host.LoadScene while loading is set, so no object below gets Awake or
/// OnEnable until the whole scene is built, and every reference wired here is in place before any
/// script runs.
/// </summary>
public static class Scenes
{
    /// <summary>The placeholder assets by name, so that a click can name one.</summary>
    public static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();

    /// <summary>
    /// Kept in this order both in the Resources folder and in the Sounds component's array.
    /// </summary>
    static readonly string[] SoundNames = { "WardrobeMusic", "KitchenAmbience", "ToiletAmbience", "Dance1", "Dance2",
        "LevelUp", "Flush", "YawnYoung", "YawnAdult", "YawnOld", "Sigh", "Chew1", "Chew2", "Chew3", "Chew4" };
    static readonly string[] Ages = { "Kid", "Junior", "Adult", "Old" };
    static readonly string[] NeedNames = { "Play", "Food", "Toilet", "Sleep" };

    // Per slot (hat, shirt, shorts, overall): name, lock type, locked on start, level lock.
    static readonly (string name, TypeOfLock type, bool locked, int level)[][] Clothes = {
        new[] { ("Hat1", TypeOfLock.Simple, false, 0), ("Hat2", TypeOfLock.Shop, true, 0), ("Hat3", TypeOfLock.Shop, true, 0) },
        new[] { ("Shirt1", TypeOfLock.Simple, false, 0), ("Shirt2", TypeOfLock.Simple, true, 0), ("Shirt3", TypeOfLock.Shop, true, 3) },
        new[] { ("Shorts1", TypeOfLock.Simple, false, 0), ("Shorts2", TypeOfLock.Simple, false, 0) },
        new[] { ("NoOverall", TypeOfLock.Simple, false, 0), ("Overall", TypeOfLock.Simple, false, 0) } };

    /// <summary>
    /// Scene 0 is the title and scene 1 the game. The Resources guard keeps a second call from
    /// filing every clip twice, since the folders outlive scene loads.
    /// </summary>
    public static void Register()
    {
        Host.AddScene(0, Title);
        Host.AddScene(1, Game);
        if (Resources.LoadAll("Sounds").Length == 0)
            foreach (string sound in SoundNames) Host.FileAsset("Sounds", Asset<AudioClip>(sound));
    }

    /// <summary>
    /// One instance per name for the life of the process, shared by both scenes and by later loads;
    /// asking for a name already made with another type throws on the cast.
    /// </summary>
    static T Asset<T>(string name) where T : Object, new()
    {
        if (!Assets.TryGetValue(name, out Object asset)) Assets[name] = asset = new T { name = name };
        return (T)asset;
    }

    /// <summary>
    /// Parent is set before position and activity, so the object first leaves the scene's root
    /// list, then takes its place under the parent; an inactive object sends no callbacks until
    /// turned on.
    /// </summary>
    static GameObject Make(string name, Component parent = null, bool active = true, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.position = new Vector3(x, y, 0);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Each component gets its own new object of that name, so objects made this way hold one
    /// component besides their transform.
    /// </summary>
    static T Add<T>(string name, Component parent = null, bool active = true) where T : Component, new() =>
        Make(name, parent, active).AddComponent<T>();

    static UILabel Label(string name, Component parent, string text)
    {
        var label = Add<UILabel>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// Tweens start disabled, so they neither run Update nor finish until something plays them.
    /// </summary>
    static T Tween<T>(string name, Component parent) where T : UITweener, new()
    {
        var tween = Add<T>(name, parent);
        tween.enabled = false;
        return tween;
    }

    static void Title()
    {
        var menu = Add<Menu>("Menu");
        menu.loadingLabel = Label("Loading", menu, "Loading...").gameObject;
        // The loading label starts hidden under Menu.
        menu.loadingLabel.SetActive(false);
    }

    /// <summary>
    /// Root objects are made in the order in which Host runs their Start and Update every frame and
    /// in which show prints them.
    /// </summary>
    static void Game()
    {
        Add<AdMob>("AdMob");
        // Takes the same clip objects that Register filed under Resources, because Asset returns
        // one instance per name.
        Add<AudioClips>("Sounds").sounds = SoundNames.Select(Asset<AudioClip>).ToArray();
        var audio = Add<AudioManager>("Audio");
        audio.loopSource = Add<AudioSource>("LoopSource", audio);
        audio.oneShotSource = Add<AudioSource>("OneShotSource", audio);
        audio.sprites = new[] { Asset<Sprite>("SoundOn"), Asset<Sprite>("SoundOff") };
        var player = Add<DorveVikPlayer>("Player");
        // The player's one-shot source sits on the player object itself, its loop source on a
        // PlayerLoop child; sources lists them in that order.
        player.oneShotSoundsSource = player.gameObject.AddComponent<AudioSource>();
        player.loopSoundSource = Add<AudioSource>("PlayerLoop", player);
        player.sources = new[] { player.oneShotSoundsSource, player.loopSoundSource };

        var ui = Make("GameContainer").transform;
        audio.button = Add<UIButton>("SoundButton", ui);
        audio.button.normalSprite2D = audio.sprites[0];
        var bar = Add<NeedsUI>("NeedsBar", ui);
        // Both arrays have one entry per need and are filled in the needs loop below.
        bar.NeedsIndicators = new UI2DSprite[NeedNames.Length];
        bar.Deps = new TweenColor[NeedNames.Length];
        var levelBar = Add<UI2DSprite>("LevelBar", ui);
        levelBar.sprite2D = Asset<Sprite>("LevelFill");
        levelBar.fillAmount = 0;
        // This disabled scale tween becomes the first of age.lvlPanels.
        levelBar.gameObject.AddComponent<TweenScale>().enabled = false;
        var hint = Add<WardrobeAnim>("WardrobeButton", ui);
        hint.wardrobeLight = Make("WardrobeLight", hint);
        var selectContainer = Make("SelectContainer").transform;
        // Both dialogs start inactive at the root, outside GameContainer.
        var shopDialog = Make("ShopLockDialog", null, false).transform;
        var rewardDialog = Make("RewardDialog", null, false).transform;

        var shop = Add<RewardedVideoController>("Shop");
        shop.aSource = shop.gameObject.AddComponent<AudioSource>();
        shop.autogenerateShopPrices = shop.useCustomCurrency = true;
        shop.currency = 5000;
        shop.videoRewardAmount = 2000;
        shop.successSound = Asset<AudioClip>("Success");
        shop.denySound = Asset<AudioClip>("Deny");
        shop.currencyLabel = Label("Coins", ui, "0");
        // The three lock overlays sit inactive under SelectContainer.
        shop.simpleLockUI = Make("SimpleLock", selectContainer, false);
        shop.shopLockUI = Make("ShopLock", selectContainer, false);
        shop.levelLockUI = Make("LevelLock", selectContainer, false);
        shop.simpleLockDialogUI = Make("SimpleLockDialog", null, false);
        shop.shopLockDialogUI = shopDialog.gameObject;
        shop.currentLockItemPriceLabel = Label("Price", shopDialog, "");
        shop.buyPriceLabel = Label("BuyPrice", shopDialog, "");
        shop.currentLockItemLevelLabel = Label("LevelNeeded", shopDialog, "");
        shop.rewardDialogUI = rewardDialog.gameObject;
        shop.rewardAmountLabel = Label("RewardAmount", rewardDialog, "");
        // FreeCoins gets a delegate naming the shop's FreeReward and VideoCoins one naming
        // VideoReward; it runs through Host.Send, which calls the shop's parameterless method of
        // that name and does nothing if there is none.
        foreach (string reward in new[] { "FreeReward", "VideoReward" })
        {
            var onShown = new EventDelegate();
            onShown.Set(shop, reward);
            Add<TimeBasedItem>(reward == "FreeReward" ? "FreeCoins" : "VideoCoins", ui).onVideoShown.Add(onShown);
        }
        Add<MoneyManager>("Money").rc = shop;
        // Starts empty; nothing below adds to it.
        Add<ClothesManager>("ClothesManager").ListOfClothesByType = new List<ClothesByType>();

        // Rooms come before Needs, so the bear restarts a satisfaction before the need drains.
        var rooms = Add<RoomController>("Rooms");
        // BearBehaviour shares the Rooms object with RoomController.
        var behaviour = rooms.gameObject.AddComponent<BearBehaviour>();
        // PlayroomSpot, KitchenSpot, ToiletSpot and BedroomSpot lie at x = 0, 10, 20 and 30,
        // children of Rooms, in the same order as rooms.Rooms below.
        rooms.RoomPositions = new[] { "Playroom", "Kitchen", "Toilet", "Bedroom" }
            .Select((room, i) => Make(room + "Spot", rooms, true, 10 * i).transform).ToArray();
        // Only the playroom starts active; kitchen, toilet and bedroom start inactive.
        var playroom = Add<PlayroomController>("Playroom", rooms);
        playroom.Button = Add<UIButton>("MusicButton", playroom);
        playroom.Button.normalSprite2D = Asset<Sprite>("Music");
        playroom.particleSys = Add<ParticleSystem>("Particles", playroom);
        var kitchen = Add<KitchenController>("Kitchen", rooms, false);
        kitchen.grid = Make("Grid", kitchen);
        kitchen.grid.AddComponent<UIGrid>();
        kitchen.foodSprites = new[] { Asset<Sprite>("Apple"), Asset<Sprite>("Honey"), Asset<Sprite>("Cake") };
        // Each food is a drag item under Grid, so "drop Food2 Mouth" reparents it under the Mouth
        // container.
        for (int i = 0; i < kitchen.foodSprites.Length; i++)
        {
            var food = Add<UI2DSprite>("Food" + (i + 1), kitchen.grid.transform);
            food.sprite2D = kitchen.foodSprites[i];
            food.gameObject.AddComponent<UIDragDropItem>();
        }
        kitchen.mouth = Add<UIDragDropContainer>("Mouth", kitchen);
        var toilet = Make("Toilet", rooms, false);
        // Three toilet variants of which only Toilet1 starts active; the array goes to
        // age.toilets.
        var toilets = Enumerable.Range(1, 3).Select(i => Make("Toilet" + i, toilet.transform, i == 1)).ToArray();
        var bedroom = Add<BadroomController>("Bedroom", rooms, false);
        bedroom.BG = Add<UI2DSprite>("Background", bedroom);
        // One chained assignment, so the background shows the very sprite stored as the day image;
        // the curtains and light button below follow the same pattern.
        bedroom.BG.sprite2D = bedroom.BGOn = Asset<Sprite>("BedroomDay");
        bedroom.BGOff = Asset<Sprite>("BedroomNight");
        bedroom.FG = Add<UI2DSprite>("Curtains", bedroom);
        bedroom.FG.sprite2D = bedroom.FGOn = Asset<Sprite>("CurtainsDay");
        bedroom.FGOff = Asset<Sprite>("CurtainsNight");
        bedroom.Button = Add<UIButton>("LightButton", bedroom);
        bedroom.Button.normalSprite2D = bedroom.OnSprite = Asset<Sprite>("LightOn");
        bedroom.OffSprite = Asset<Sprite>("LightOff");
        bedroom.DirectLight = Make("DirectLight", bedroom);
        rooms.Rooms = new[] { playroom.gameObject, kitchen.gameObject, toilet, bedroom.gameObject };
        rooms.Badroom = bedroom;
        rooms.Kitchen = kitchen;

        var bears = new GameObject[Ages.Length];
        var selectLists = new List<ListOfSelectItems>();
        // Four bears, one per age, and only KidBear starts active; each gets an Animator with the
        // shared Bear controller asset, an UpdateAnimator and a mesh child.
        for (int b = 0; b < Ages.Length; b++)
        {
            bears[b] = Make(Ages[b] + "Bear", null, b == 0);
            bears[b].AddComponent<Animator>().runtimeAnimatorController = Asset<RuntimeAnimatorController>("Bear");
            bears[b].AddComponent<UpdateAnimator>();
            Add<SkinnedMeshRenderer>(Ages[b] + "Mesh", bears[b].transform);
            var slots = new List<SelectItems>();
            foreach (var slot in Clothes)
            {
                // Items are children of the bear and named by age and item, as KidHat1 or
                // OldShirt3; the first of each slot starts active.
                var items = slot.Select((c, i) => Add<LockItem>(Ages[b] + c.name, bears[b].transform, i == 0)).ToArray();
                for (int i = 0; i < items.Length; i++)
                {
                    items[i].typeLock = slot[i].type;
                    items[i].lockOnStart = slot[i].locked;
                    items[i].levelLock = slot[i].level;
                }
                // Four bears times four slots gives 16 lists, bear by bear, slot by slot.
                shop.lockItems.Add(new ListOfList { listItems = items.Select(li => new ListItem { lockItem = li }).ToList() });
                slots.Add(new SelectItems { selectItems = items.Select(li => li.gameObject).ToArray() });
            }
            // For the kid this is KidHat1, KidShirt1, KidShorts1 and KidNoOverall.
            bears[b].AddComponent<BearClothes>().clothes = slots.Select(s => s.selectItems[0]).ToArray();
            selectLists.Add(new ListOfSelectItems { listOfSelectItems = slots });
        }
        // Rooms and behaviour point at the kid bear alone.
        rooms.Bear = bears[0].transform;
        behaviour.Bear = bears[0].GetComponent<Animator>();
        // KidMesh is found because the kid bear is active; this search skips children that are
        // inactive.
        behaviour.BearMesh = bears[0].GetComponentInChildren<SkinnedMeshRenderer>();
        behaviour.SleepAnimations = new[] { "Sleep", "DeepSleep" };
        behaviour.EatSpeed = 5;
        behaviour.EatTimes = 2;
        behaviour.BlinkSpeed = 20;
        behaviour.minTimeBetweenBlinking = 2;
        behaviour.maxTimeBetweenBlinking = 4;

        var needs = Add<NeedsController>("Needs");
        needs.MinDependValue = 20;
        needs.Needs = new List<Need>();
        kitchen.needsController = needs;
        // Needs Play, Food, Toilet and Sleep take indexes 0 to 3, each starting at 50; only Sleep
        // lists a dependency, index 1 (Food).
        for (int i = 0; i < NeedNames.Length; i++)
        {
            bar.NeedsIndicators[i] = Add<UI2DSprite>(NeedNames[i] + "Need", bar);
            bar.NeedsIndicators[i].sprite2D = Asset<Sprite>(NeedNames[i]);
            // The indicator's own color tween, disabled, is the need's needColor; the separate Dep
            // tween heads toward a red of (1, 0.2, 0.1).
            var color = bar.NeedsIndicators[i].gameObject.AddComponent<TweenColor>();
            color.enabled = false;
            bar.Deps[i] = Tween<TweenColor>(NeedNames[i] + "Dep", bar);
            bar.Deps[i].to = new Color(1f, 0.2f, 0.1f);
            needs.Needs.Add(new Need { NeedIndex = i, SpendingSpeed = 1, SatisfactionSpeed = 10, SatisfactionTime = 3,
                CurrentValue = 50, Depends = i == 3 ? new[] { 1 } : new int[0], rvc = shop, needColor = color });
        }

        var wardrobe = Add<URSelect>("Wardrobe");
        wardrobe.selectContainer = selectContainer.gameObject;
        wardrobe.selectMenu = Make("SelectMenu", null, false);
        wardrobe.gameContainer = ui.gameObject;
        wardrobe.needsScripts = needs;
        // One entry per bear, each holding its four slots.
        wardrobe.ListOfListOfSelectItems = selectLists;

        var menuButton = Add<MenuButton>("MenuButton");
        // The map starts inactive, raised to y = 1, with its children laid out in y around 0.
        var map = Add<MapController>("Map", null, false);
        map.transform.position = new Vector3(0, 1, 0);
        map.gameContainer = ui.gameObject;
        map.menuButton = menuButton.gameObject;
        map.topPoint = Make("MapTop", map, true, 0, 1);
        map.bottomPoint = Make("MapBottom", map, true, 0, -1);
        // Fifteen mark spots step down by 1/7: i = 0 gives y 1, i = 7 gives 0 and i = 14 gives -1,
        // from MapTop to MapBottom.
        map.markPositions = Enumerable.Range(0, 15).Select(i => Make("MarkSpot" + i, map, true, 0, 1 - i / 7f).transform).ToArray();
        // Stage points sit at y = 0.5, 0 and -0.5.
        map.lvlPoints = Enumerable.Range(1, 3).Select(i => Make("StagePoint" + i, map, true, 0, 1 - i / 2f).transform).ToArray();
        map.tweens = Enumerable.Range(1, 3).Select(i => Tween<TweenAlpha>("Stage" + i, map)).ToArray();
        map.mark = Tween<TweenAlpha>("Mark", map).gameObject;
        map.giftTween = Tween<TweenAlpha>("Gift", map);
        map.congratsTween = Tween<TweenAlpha>("Congrats", map);
        // These fades go from transparent to the default alpha of 1; the Mark fade keeps from = 1.
        foreach (TweenAlpha fade in map.tweens.Append(map.giftTween).Append(map.congratsTween)) fade.from = 0;
        map.uidrag = map.gameObject.AddComponent<UIDragScrollView>();
        map.eventDelegate = new EventDelegate();

        var age = Add<BearAge>("Age");
        // Fifteen entries, 20 times their 1-based position: 20, 40, up to 300.
        age.LevelExpTable = Enumerable.Range(1, 15).Select(i => 20 * i).ToArray();
        age.lvlLabel = Label("Level", ui, "1");
        age.lvlFill = levelBar;
        // The level bar's own scale tween first, then a new LevelBadge tween.
        age.lvlPanels = new[] { levelBar.GetComponent<TweenScale>(), Tween<TweenScale>("LevelBadge", ui) };
        age.bearPrefabs = bears;
        age.vrselect = wardrobe;
        age.toilets = toilets;
        // Placed at x = 31, one unit past BedroomSpot.
        age.BigBearSleepPos = Make("BigBearSleepSpot", rooms, true, 31).transform;
        age.mapController = map;
        age.rvc = shop;
    }
}
