/*
 * Plays the Start menu through the Play host and checks its rules: the coin counter, the map and
 * level chooser with its locks, the shop, settings, video rewards and the UI window stack. Menu
 * opens a session, optionally on an earlier session's Dir so that saved values carry over a
 * restart, and waits three seconds to get past the launch. Many checks read UIMainController's
 * current window type or look objects up by name, where a missing object means that window or
 * button is hidden or gone.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The main menu (Start scene) played through the host, and the rules it rests on.
public class MenuTests
{
    static Play Menu(string dir = null)
    {
        var p = new Play(dir);
        p.Do("wait 3");
        return p;
    }

    static GameObject Go(string name) => GameObject.Find(name);
    static string Txt(string name) => Go(name).GetComponent<Text>().text;
    /// <summary>
    /// Each map tile is a ChooseMapBtn child of MapGrid and holds its own Image_Selected and
    /// Image_Locked.
    /// </summary>
    static GameObject Tile(int i, string child) => Go("MapGrid").transform.Find("ChooseMapBtn" + i + "/" + child).gameObject;
    static Toggle[] Levels() => Go("MapLevelGrid").GetComponentsInChildren<Toggle>();
    static int Money => ArchiveData.GetInstance().GetPlayerMoney();
    static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    [Fact]
    public void CoinCounterCountsToTheNewBalanceAndItsPlusOpensTheShop()
    {
        using var p = Menu();
        Assert.Equal("0", Txt("Text_Num"));
        // A completed video adds 1000 coins; the counter first shows an in-between value and
        // reaches 1000 within a second.
        p.Do("send MapChoosePlane theVideoBack x");
        int shown = int.Parse(Txt("Text_Num"));
        Assert.InRange(shown, 1, 999);
        p.Do("wait 1");
        Assert.Equal("1000", Txt("Text_Num"));
        p.Do("click Button_Play", "click Button_Add");
        // The coin plus opens the shop as the current window and closes the chooser.
        Assert.Equal(UIType.ShopPlane, UIMainController.GetInstance().GetCurrentUIType());
        Assert.Null(Go("MapLevelChoose"));
    }

    [Fact]
    public void PlayOpensTheChooserAndTheChosenMapIsSaved()
    {
        string dir;
        using (var p = Menu())
        {
            dir = p.Dir;
            p.Do("click Button_Play", "wait 0.1");
            Assert.NotNull(Go("MapLevelChoose"));
            // Map 1 is selected when nothing was chosen before.
            Assert.True(Tile(1, "Image_Selected").activeSelf);
            p.Do("click ChooseMapBtn3");
            Assert.Equal("ChooseMapBtn3", ArchiveData.GetInstance().GetChooseMapName());
            // Choosing a map saves it, labels the first level toggle as map-level (here 3-1) and
            // selects that toggle.
            Assert.Equal("3-1", Levels()[0].GetComponentInChildren<Text>().text);
            Assert.True(Levels()[0].isOn);
        }
        using (var p = Menu(dir))
        {
            p.Do("click Button_Map", "wait 0.1");
            // After a restart on the same Dir, the chooser selects map 3 again and GameConst's
            // current map is restored from the save.
            Assert.True(Tile(3, "Image_Selected").activeSelf);
            Assert.False(Tile(1, "Image_Selected").activeSelf);
            Assert.Equal("ChooseMapBtn3", GameConst.GetInstance().currentMapName);
        }
    }

    [Fact]
    public void LockedMapShowsItsProgressAndUnlocksOnlyAfterACompletedVideo()
    {
        using var p = Menu();
        p.Do("click Button_Play", "wait 0.1", "click ChooseMapBtn5");
        // Map 5 needs a sum of 80 levels from maps 1 to 4; unplayed maps count 1 each, giving 4/80
        // and a fill of 4 / 80 = 0.05.
        Assert.Equal("4/80", Txt("Text_FillAmount"));
        Assert.Equal(0.05f, Go("Image_SilderFillAmount").GetComponent<Image>().fillAmount, 3);
        Assert.True(Tile(5, "Image_Locked").activeSelf);

        AdIronSourcesManager.videoEndsUnfinished = true;
        p.Do("click Button_WatchAds", "wait 0.1");
        // An unfinished video leaves the map locked and the tip open; 1.5 seconds later a finished
        // one saves the unlock, closes the tip and hides the lock image.
        Assert.Equal(0, ArchiveData.GetInstance().GetIsUnLockedNum("ChooseMapBtn5"));
        Assert.NotNull(Go("LevelLockedTips"));

        AdIronSourcesManager.videoEndsUnfinished = false;
        p.Do("wait 1.5", "click ChooseMapBtn5", "click Button_WatchAds", "wait 0.1");
        Assert.Equal(1, ArchiveData.GetInstance().GetIsUnLockedNum("ChooseMapBtn5"));
        Assert.Null(Go("LevelLockedTips"));
        Assert.False(Tile(5, "Image_Locked").activeSelf);
    }

    [Fact]
    public void PlayOnAnOpenMapShowsTheLoadingBarThenLoadsItsScene()
    {
        using var p = Menu();
        p.Do("click Button_Play", "wait 0.1", "click ChooseMapBtn5", "click Button_Play");
        // Play on a locked map opens nothing.
        Assert.Equal(UIType.UnKnown, UIMainController.GetInstance().GetCurrentUIType());

        p.Do("click ChooseMapBtn2", "click Button_Play");
        Assert.Equal(UIType.Loading, UIMainController.GetInstance().GetCurrentUIType());
        // Loading hides the top and bottom bars; the bar has moved right but is short of 666 at
        // 0.06 seconds, and map 2's scene cs2 is active by 0.56 seconds.
        Assert.Null(Go("TopPlane"));
        Assert.Null(Go("BottomPlane"));
        var bar = Go("Image_SliderContent").GetComponent<RectTransform>();
        float x1 = bar.anchoredPosition.x;
        p.Do("wait 0.06");
        Assert.True(bar.anchoredPosition.x > x1 && bar.anchoredPosition.x < 666);
        Assert.Equal("Start", Scene);
        p.Do("wait 0.5");
        Assert.Equal("cs2", Scene);
        Assert.Contains("[Scene] cs2 loaded", p.Log.ToString());
    }

    [Fact]
    public void AFinishedVideoGivesCoinsAndANoticeAndAnUnfinishedOneHidesTheButton()
    {
        using var p = Menu();
        Assert.NotNull(Go("Button_VideoReward"));
        p.Do("click Button_VideoReward", "wait 0.1");
        Assert.Equal(1000, Money);
        // The tip names the 1000 coins and is gone within 3.2 seconds, while the button stays.
        Assert.Equal("You Got 1000Coins", Txt("Tips(Clone)/Text_Tips"));
        p.Do("wait 3.2");
        Assert.Null(Go("Tips(Clone)"));
        Assert.NotNull(Go("Button_VideoReward"));

        AdIronSourcesManager.videoEndsUnfinished = true;
        p.Do("click Button_VideoReward", "wait 0.1");
        Assert.Equal(1000, Money);
        // An unfinished video pays nothing and hides the button, which is back within two seconds.
        Assert.Null(Go("Button_VideoReward"));
        p.Do("wait 2");
        Assert.NotNull(Go("Button_VideoReward"));
    }

    [Fact]
    public void TheTrialOfferKeepsTheSavedWeaponElseOffersAnEligibleOne()
    {
        using var p = Menu();
        p.Do("click Button_Play", "wait 0.5");
        string offered = Txt("Text_TryWeapon");
        // The offer is one of the four weapons unowned at start, and it is not the trial weapon
        // until accepted; accepting saves it and closes the offer.
        Assert.Contains(offered, new[] { "Shotgun", "Rifle", "Sniper", "Launcher" });
        Assert.Equal("", WeaponManager.Instance.TryWeaponName());
        p.Do("click Button_TryWeapon", "wait 0.1");
        Assert.Equal(offered, ArchiveData.GetInstance().GetPlayerTryWeaponName());
        Assert.Equal(offered, WeaponManager.Instance.TryWeaponName());
        Assert.Null(Go("TryWeaponPlane"));

        ArchiveData.GetInstance().SetPlayerTryWeaponName("Sniper");
        MapLevelPlane.instance.isHasReward = false;
        p.Do("click Button_Lobby", "wait 1.5", "click Button_Map", "wait 0.5");
        // A saved trial weapon is offered again instead of a new pick.
        Assert.Equal("Sniper", Txt("Text_TryWeapon"));
        Assert.Equal("Sniper", WeaponManager.Instance.TryWeaponName());
    }

    [Fact]
    public void TheShopRefusesTooFewCoinsAndABoughtWeaponStaysOwned()
    {
        string dir;
        using (var p = Menu())
        {
            dir = p.Dir;
            // Next from the first weapon lands on the Shotgun, shown with its Chinese description
            // because the language defaults to Chinese Simplified.
            p.Do("click Button_Shop", "click Button_Next");
            Assert.Equal("Shotgun", Txt("Text_GunName"));
            Assert.Equal("3000", Txt("Text_Price"));
            Assert.Equal(GameConst.GetInstance().WeaponMessageDeci["Shotgun"].chinese_Des, Txt("Text_WeaponDes"));
            // With 0 coins the purchase is refused with a tip, and the weapon stays unowned.
            p.Do("click Button_Buy");
            Assert.Equal("金币不足", Txt("Tips(Clone)/Text_Tips"));
            Assert.False(WeaponManager.Instance.weapons[2].owned);

            // Three finished videos give exactly the 3000 price, so buying leaves 0 coins and
            // removes the Buy button for the now owned weapon.
            p.Do("send MapChoosePlane theVideoBack", "send MapChoosePlane theVideoBack", "send MapChoosePlane theVideoBack", "wait 2.5");
            p.Do("click Button_Buy");
            Assert.Equal(0, Money);
            Assert.True(WeaponManager.Instance.weapons[2].owned);
            Assert.Null(Go("Button_Buy"));
        }
        using (var p = Menu(dir))
        {
            Assert.True(WeaponManager.Instance.weapons[2].owned);
            p.Do("click Button_Shop", "click Button_Next");
            Assert.Equal("Shotgun", Txt("Text_GunName"));
            Assert.Null(Go("Button_Buy"));
        }
    }

    [Fact]
    public void GrenadesCanBeBoughtAgainAndAgain()
    {
        using var p = Menu();
        ArchiveData.GetInstance().SetPlayerMoney(1200);
        WeaponItem grenade = WeaponManager.Instance.weapons[6];
        // Up from the first weapon wraps round to the last, the Grenade, shown as X1 from the
        // fresh save.
        p.Do("click Button_Shop", "click Button_Up");
        Assert.Equal("Grenade", Txt("Text_GunName"));
        Assert.Equal("X1", Txt("Text_GrenadeNum"));
        p.Do("click Button_Buy", "click Button_Buy");
        // Each purchase adds grenadeBeSoldNum_Money grenades and costs price, and the Buy button
        // stays for further buys.
        Assert.Equal(1 + 2 * grenade.grenadeBeSoldNum_Money, ArchiveData.GetInstance().GetGrenadeNum());
        Assert.Equal(1200 - 2 * grenade.price, Money);
        Assert.Equal("X" + (1 + 2 * grenade.grenadeBeSoldNum_Money), Txt("Text_GrenadeNum"));
        Assert.NotNull(Go("Button_Buy"));
    }

    [Fact]
    public void MusicOffIsSavedAppliedAndKeptAfterARestart()
    {
        string dir;
        using (var p = Menu())
        {
            dir = p.Dir;
            p.Do("click Button_Setting");
            // Opened from the menu, settings leave out Reload and Back.
            Assert.Null(Go("Button_Reload"));
            Assert.Null(Go("Button_BackMainIn"));
            p.Do("click Toggle_Music");
            Assert.False(ArchiveData.GetInstance().GetMusicIsOn());
            // Music off mutes only the music source and is saved; after the restart the volume is
            // 0 before settings are opened, and the toggles match the save.
            Assert.Equal(0, Go("AudioSource_Music").GetComponent<AudioSource>().volume);
            Assert.Equal(1, Go("AudioSource_Sound").GetComponent<AudioSource>().volume);
            p.Do("click Button_Close");
            Assert.Equal(UIType.UnKnown, UIMainController.GetInstance().GetCurrentUIType());
        }
        using (var p = Menu(dir))
        {
            Assert.Equal(0, Go("AudioSource_Music").GetComponent<AudioSource>().volume);
            p.Do("click Button_Setting");
            Assert.False(Go("Toggle_Music").GetComponent<Toggle>().isOn);
            Assert.True(Go("Toggle_Sound").GetComponent<Toggle>().isOn);
            p.Do("click Button_QuitGame");
            Assert.False(p.Host.Quit);
            p.Do("wait 0.1");
            // Quit does not happen in the same step as the click, but within 0.1 seconds.
            Assert.True(p.Host.Quit);
        }
    }

    [Fact]
    public void EscapeOpensSettingsAndTwoPressesWithinHalfASecondQuit()
    {
        using var p = Menu();
        // One Escape opens settings; two presses 0.6 seconds apart do not quit, while two in the
        // same step quit within 0.2 seconds.
        p.Do("key Escape");
        Assert.Equal(UIType.Setting, UIMainController.GetInstance().GetCurrentUIType());
        p.Do("wait 0.6", "key Escape", "wait 0.6");
        Assert.False(p.Host.Quit);
        p.Do("key Escape", "key Escape", "wait 0.2");
        Assert.True(p.Host.Quit);
    }

    [Fact]
    public void EveryMenuWindowLoadsAndTheLobbyButtonClosesWindowsAndTheChooser()
    {
        using var p = Menu();
        foreach (UIType t in UIResourceDefines.windowPrefabPathDic.Keys)
        {
            p.Do("push " + t);
            UIBaseWindow w = UIWindowManager.GetInstance().GetWindow(t);
            Assert.Equal(t, w.UIType);
            Assert.True(w.gameObject.activeInHierarchy);
            // Each window type in windowPrefabPathDic loads active, reports that type, and sits
            // under a parent named after the type plus Panel.
            Assert.Equal(t + "Panel", w.transform.parent.name);
        }
        // The StartGame type is served by a SettlementPlane.
        Assert.IsType<SettlementPlane>(UIWindowManager.GetInstance().GetWindow(UIType.StartGame));
        p.Do("click Button_Map", "wait 0.1", "push Setting", "click Button_Lobby");
        // Lobby empties the window stack and closes the chooser as well.
        Assert.Empty(UIMainController.GetInstance().windowStack);
        Assert.Null(Go("SettingPanel"));
        Assert.Null(Go("MapLevelChoose"));
    }

    [Fact]
    public void RankProfileAndRateGoToTheAndroidSide()
    {
        using var p = Menu();
        p.Do("click Button_Rank", "click Button_SelfInfo", "click ButtonRate");
        string log = p.Log.ToString();
        // Rank and profile each send code 20, and rating sends 22.
        Assert.Equal(2, log.Split('\n').Count(l => l.Contains("gmst_sendMsgToAndroid(u3dToJava_msg, 20)")));
        Assert.Contains("gmst_sendMsgToAndroid(u3dToJava_msg, 22)", log);
    }

    [Fact]
    public void MapsAboveFourLockUntilBoughtOrTheEarlierMapsLevelsAddUp()
    {
        using var p = Menu();
        p.Do("click Button_Play", "wait 0.1");
        GameConst gc = GameConst.GetInstance();
        ArchiveData save = ArchiveData.GetInstance();
        // Maps up to 4 are open; map 5 opens at a sum of 80 and locks again at 79 (20 + 20 + 20 +
        // 19).
        Assert.False(gc.CheckIsLocked(4));
        Assert.True(gc.CheckIsLocked(5));
        for (int i = 1; i <= 4; i++) save.SetMapLevel("ChooseMapBtn" + i, 20);
        Assert.False(gc.CheckIsLocked(5));
        save.SetMapLevel("ChooseMapBtn4", 19);
        Assert.True(gc.CheckIsLocked(5));
        save.SetMapLevel("ChooseMapBtn5", 21);
        // Map 6 sums maps 1 to 5: 20 + 20 + 20 + 19 + 21 = 100, which opens it; map 7 stays locked
        // until its unlock flag is saved.
        Assert.Equal(100, gc.DownMapIndexUnlockLevelNum(6));
        Assert.False(gc.CheckIsLocked(6));
        Assert.True(gc.CheckIsLocked(7));
        save.SetIsUnLockedNum("ChooseMapBtn7", 1);
        Assert.False(gc.CheckIsLocked(7));
        p.Do("click ChooseMapBtn6");
        Assert.Null(Go("LevelLockedTips"));
    }

    [Fact]
    public void OnlyReachedLevelsAreOpenAndTheHighestOrTheNextOneIsSelected()
    {
        using var p = Menu();
        ArchiveData.GetInstance().SetMapLevel("ChooseMapBtn3", 5);
        p.Do("click Button_Play", "wait 0.1", "click ChooseMapBtn3");
        Toggle[] t = Levels();
        Assert.Equal(GameConfig.eachMapLevelCount, t.Length);
        // With level 5 reached, toggle 4 is selected, toggles 0 to 4 are interactable and the rest
        // are not.
        Assert.Equal(new[] { 4 }, Enumerable.Range(0, t.Length).Where(i => t[i].isOn));
        Assert.True(t.Take(5).All(x => x.interactable) && !t.Skip(5).Any(x => x.interactable));
        Assert.Equal(5, GameConst.GetInstance().currentMapLevel);
        Click(t[2]);
        Assert.Equal(3, GameConst.GetInstance().currentMapLevel);
        // A locked toggle neither turns on nor changes the current level.
        Click(t[7]);
        Assert.False(t[7].isOn);
        Assert.Equal(3, GameConst.GetInstance().currentMapLevel);
        Assert.Equal(Vector2.zero, Go("MapLevelGrid").GetComponent<RectTransform>().anchoredPosition);

        LoadingOnces.Instance.isToNextLevel = true;
        LoadingOnces.Instance.currentLevel = 21;
        p.Do("click ChooseMapBtn3");
        // With isToNextLevel set after level 21, toggle 21 is selected, meaning level 22, and the
        // grid scrolls to y 494 to show it.
        Assert.True(t[21].isOn);
        Assert.Equal(22, GameConst.GetInstance().currentMapLevel);
        Assert.Equal(new Vector2(0, 494), Go("MapLevelGrid").GetComponent<RectTransform>().anchoredPosition);
    }

    /// <summary>
    /// The level toggles are clones sharing one name, so this clicks a given toggle through the
    /// event system.
    /// </summary>
    static void Click(Toggle t) => UnityEngine.EventSystems.EventSystem.Click(t.gameObject);

    [Fact]
    public void ShopBrowsingSkipsTheSecondWeaponAndWraps()
    {
        using var p = Menu();
        p.Do("click Button_Shop");
        var names = WeaponManager.Instance.weapons.Select(w => w.type.DisplayName).ToArray();
        Assert.Equal(names[0], Txt("Text_GunName"));
        p.Do("click Button_Next");
        // Next from the first weapon skips index 1 and goes to 2; past the last weapon it wraps
        // round to 0.
        Assert.Equal(names[2], Txt("Text_GunName"));
        for (int i = 3; i < names.Length; i++) p.Do("click Button_Next");
        Assert.Equal(names[names.Length - 1], Txt("Text_GunName"));
        p.Do("click Button_Next");
        Assert.Equal(names[0], Txt("Text_GunName"));
        p.Do("click Button_Up");
        Assert.Equal(names[names.Length - 1], Txt("Text_GunName"));
        for (int i = names.Length - 1; i > 2; i--) p.Do("click Button_Up");
        Assert.Equal(names[2], Txt("Text_GunName"));
        // Up from 0 wraps round to the last weapon, and up from 2 skips back over 1 to 0.
        p.Do("click Button_Up");
        Assert.Equal(names[0], Txt("Text_GunName"));
    }

    [Fact]
    public void TheWindowStackPopsToClearsReplacesAndKeepsAHelpLayer()
    {
        using var p = Menu();
        UIMainController ui = UIMainController.GetInstance();
        UIWindowManager wm = UIWindowManager.GetInstance();
        ui.Push(UIType.StartGame);
        ui.Push(UIType.Setting);
        ui.Push(UIType.ShopPlane);
        // The stack lists the top first; Setting, below the top, stays active but its panel moves
        // under UIRootBack.
        Assert.Equal("ShopPlane < Setting < StartGame", string.Join(" < ", ui.windowStack));
        Assert.True(wm.GetWindow(UIType.Setting).uiWindowPanel.gameObject.activeSelf);
        Assert.Equal("UIRootBack", wm.GetWindow(UIType.Setting).uiWindowPanel.transform.parent.name);

        ui.Push(UIType.StartGame);
        // Pushing a type already in the stack pops down to it; its panel returns to UIRootFront
        // and the windows that were above it are hidden.
        Assert.Equal(new[] { UIType.StartGame }, ui.windowStack);
        Assert.True(wm.GetWindow(UIType.StartGame).uiWindowPanel.gameObject.activeSelf);
        Assert.Equal("UIRootFront", wm.GetWindow(UIType.StartGame).uiWindowPanel.transform.parent.name);
        Assert.False(wm.GetWindow(UIType.ShopPlane).uiWindowPanel.gameObject.activeSelf);

        ui.PopTo(UIType.Setting);
        ui.Replace(UIType.ShopPlane);
        // After PopTo and Replace, Setting is out of the stack and hidden.
        Assert.Equal("ShopPlane < StartGame", string.Join(" < ", ui.windowStack));
        Assert.False(wm.GetWindow(UIType.Setting).uiWindowPanel.gameObject.activeSelf);
        ui.Pop();
        Assert.Equal(UIType.StartGame, ui.GetCurrentUIType());
        Assert.True(wm.GetWindow(UIType.StartGame).uiWindowPanel.gameObject.activeSelf);
        wm.GetWindow(UIType.StartGame).uiWindowPanel.HideBg();
        // HideBg only disables the panel's Image, and the panel stays active.
        Assert.True(wm.GetWindow(UIType.StartGame).uiWindowPanel.gameObject.activeSelf);
        Assert.False(wm.GetWindow(UIType.StartGame).uiWindowPanel.GetComponent<Image>().enabled);

        ui.HttpPush(UIType.Setting);
        ui.HttpPush(UIType.ShopPlane);
        ui.PopToHttp(UIType.Setting);
        Assert.Equal(UIType.Setting, ui.GetCurrentHTTPUIType());
        // The Http pushes form a separate stack on UIRootHelp, read through GetCurrentHTTPUIType.
        Assert.Equal("UIRootHelp", wm.GetWindow(UIType.Setting).uiWindowPanel.transform.parent.name);

        // Clear empties both stacks and hides their panels.
        ui.Clear();
        Assert.Equal(UIType.UnKnown, ui.GetCurrentUIType());
        Assert.Equal(UIType.UnKnown, ui.GetCurrentHTTPUIType());
        Assert.False(wm.GetWindow(UIType.StartGame).uiWindowPanel.gameObject.activeSelf);
        Assert.False(wm.GetWindow(UIType.Setting).uiWindowPanel.gameObject.activeSelf);
    }
}
