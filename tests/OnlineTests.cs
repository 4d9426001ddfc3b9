/*
 * Drives the game through Play launches and checks its online side against the server folder each
 * launch uses: one account per device, cloud save upload and restore decided by the save version,
 * folding old leaderboard statistics into the current ones, title data and custom events, the
 * leaderboard and profile windows, display-name shaping, and store purchases of a weapon and a
 * map. A test that needs a second install starts another Play with the first launch's server
 * folder, and sometimes its data folder, so state carries over only through those. The helpers
 * query the server through the manager and wait 0.1 s of game time so the callback can fill a
 * local before it is read. Tests that slow the server set GAME_SERVER_DELAY and clear it in
 * finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// Sign-in, cloud save, old boards, title data, purchases, leaderboards, profile.
public class OnlineTests
{
    /// <summary>
    /// Properties, not cached fields: each use calls the accessor again, so after a new Play starts
    /// the tests read whatever that launch's accessor returns.
    /// </summary>
    static ArchiveData Save => ArchiveData.GetInstance();
    static PlayFabManager Pf => PlayFabManager.instance;
    /// <summary>
    /// Play puts the server under Dir/server when no server folder is passed, so this is where the
    /// first launch's accounts live; handing it to a later Play makes that launch share them.
    /// </summary>
    static string Server(Play p) => Path.Combine(p.Dir, "server");

    // What the server holds for the signed-in player: its publisher data and display name.
    static Dictionary<string, string> Data(Play p)
    {
        Dictionary<string, string> data = null;
        // The callback flattens each publisher-data record to its string value. It runs
        // asynchronously, so until the game has handled the reply data stays null and indexing it
        // in the caller throws.
        Pf.ClientGetUserPublisherData(Pf.GetSelfPlayFabId(), (ok, r) => data = r.Data.ToDictionary(e => e.Key, e => e.Value.Value));
        // Frames run for 0.1 s so the reply is handled before the dictionary is returned.
        p.Do("wait 0.1");
        return data;
    }

    /// <summary>
    /// The whole cloud save travels as JSON text in the CSPlayerData publisher entry; parsing it
    /// lets the tests compare single fields such as PlayerMoney or Weapon.
    /// </summary>
    static JsonObject Cloud(Play p) => PlayFabSimpleJson.DeserializeObject<JsonObject>(Data(p)["CSPlayerData"]);

    static string ServerName(Play p)
    {
        string name = null;
        // Only the display name is asked for, and no error callback is given, so a failed request
        // leaves name null.
        PlayFabClientAPI.GetPlayerProfile(new GetPlayerProfileRequest { PlayFabId = Pf.GetSelfPlayFabId(), ProfileConstraints = new PlayerProfileViewConstraints { ShowDisplayName = true } },
            r => name = r.PlayerProfile.DisplayName, null);
        p.Do("wait 0.1");
        return name;
    }

    // The leaderboard window's rows, top down: name and count.
    static string[] Rows(Play p) =>
        Regex.Matches(p.Screen, "Text_Name \"([^\"]*)\"\\s+Text_KillNum \"(\\d+)\"").Select(m => m.Groups[1].Value + "=" + m.Groups[2].Value).ToArray();

    /// <summary>
    /// Three launches share one server folder, but each has a fresh data folder. device-a's second
    /// launch must return to the same account and to the name changed on the server, without
    /// renaming it; device-b must get an account and a generated name of its own, which the server
    /// also holds.
    /// </summary>
    [Fact]
    public void SignInKeepsOneAccountPerDeviceAndShowsItOnTheMenu()
    {
        string id, name, server;
        int head;
        using (var p = new Play().Do("wait 3"))
        {
            id = Pf.GetSelfPlayFabId();
            name = Save.GetSelfName();
            head = Save.GetSelfHeadSpriteIndex();
            server = Server(p);
            // Generated names are Player plus four digits with no leading zero, 1000 to 9999.
            Assert.Matches("^Player[1-9][0-9]{3}$", name);
            Assert.InRange(head, 1, 6);
            Assert.Equal("US", Save.GetSelfCountryCode());
            // The head index is stored as text among the publisher data, so it is compared as a
            // string.
            Assert.Equal(head.ToString(), Data(p)["HeadSpriteIndex"]);
            string screen = p.Screen;
            Assert.Contains($"Text_Name \"{name}\"", screen);
            Assert.Contains($"Image_Head image HeadSprite{head}", screen);
            Assert.Contains("Image_Country image US", screen);
            // The shortest name the profile allows is kept at the next login.
            name = "Ace";
            // The wait that follows lets the update reach the server before the host is stopped at
            // the end of the using block.
            Pf.UpdateDisplayName(name);
            p.Do("wait 0.1");
        }
        // A null data folder gives the launch a new temporary one, so nothing local survives; the
        // id and the name can only come from the shared server.
        using (var p = new Play(null, "device-a", server).Do("wait 3"))
        {
            Assert.Equal(id, Pf.GetSelfPlayFabId());
            Assert.Equal(name, Save.GetSelfName());
            // The absence of this log line shows the login kept the server's name instead of
            // writing a generated one over it.
            Assert.DoesNotContain("Update DisPlayName", p.Log.ToString());
            Assert.Contains($"Text_Name \"{name}\"", p.Screen);
        }
        using (var p = new Play(null, "device-b", server).Do("wait 3"))
        {
            Assert.NotEqual(id, Pf.GetSelfPlayFabId());
            Assert.Matches("^Player[1-9][0-9]{3}$", Save.GetSelfName());
            // device-b's generated name differs from the Ace set for device-a, and the server
            // holds the same name as the local save.
            Assert.NotEqual(name, Save.GetSelfName());
            Assert.Equal(Save.GetSelfName(), ServerName(p));
        }
    }

    /// <summary>
    /// Values set locally are uploaded on the next spend and come back on a second launch of the
    /// same device with a fresh data folder.
    /// </summary>
    [Fact]
    public void ASpendUploadsTheSaveAndAReinstallGetsItBack()
    {
        string server;
        using (var p = new Play().Do("wait 3"))
        {
            server = Server(p);
            Save.SetPlayerMoney(5000);
            Save.SetMapLevel("ChooseMapBtn2", 7);
            Save.SetIsUnLockedNum("ChooseMapBtn6", 1);
            Save.SetGrenadeNum(4);
            // The ownership flag is written out with Save2File before the spend, so the uploaded
            // Weapon string, one character per weapon, reads 1101000: entries 0 and 1 already
            // owned plus entry 3.
            WeaponManager.Instance.weapons[3].owned = true;
            WeaponManager.Instance.Save2File();
            // This spend triggers the upload: 5000 - 1200 leaves 3800 in the cloud.
            Save.UseMoney(1200);
            p.Do("wait 0.1");
            JsonObject cloud = Cloud(p);
            Assert.Equal("3800", cloud["PlayerMoney"].ToString());
            // Map levels and unlocks upload as comma lists, one entry per chooser button:
            // ChooseMapBtn2 is the second level entry (7), ChooseMapBtn6 the sixth unlock entry
            // (1).
            Assert.Equal("1,7,1,1,1,1,1", cloud["PlayerMapLevel"].ToString());
            Assert.Equal("1,1,1,1,0,1,0", cloud["MapIsUnlocked"].ToString());
            Assert.Equal("1101000", cloud["Weapon"].ToString());
            Assert.Equal("4", cloud["Grenade"].ToString());
            Assert.Equal(Save.GetLocalSavedVersion().ToString(), cloud["SavedDataVersion"].ToString());
        }
        // Same device and server with an empty data folder: every value below can only have come
        // from the cloud save.
        using (var p = new Play(null, "device-a", server).Do("wait 3"))
        {
            Assert.Equal(3800, Save.GetPlayerMoney());
            Assert.Equal(7, Save.GetMapLevel("ChooseMapBtn2"));
            Assert.Equal(1, Save.GetIsUnLockedNum("ChooseMapBtn6"));
            Assert.Equal(4, Save.GetGrenadeNum());
            Assert.True(WeaponManager.Instance.weapons[3].owned);
            // weapons[2] was never bought, so the restore sets exactly the uploaded flags.
            Assert.False(WeaponManager.Instance.weapons[2].owned);
            Assert.Contains("Text_Num \"3800\"", p.Screen);
        }
    }

    /// <summary>
    /// The first launch records the save version v after one upload. The second raises the local
    /// version above the cloud's before login, and the local money goes up to the cloud. The third
    /// lowers it back to v under a slowed server, and the cloud money comes down once the server
    /// answers.
    /// </summary>
    [Fact]
    public void TheNewerSaveVersionWinsBothWays()
    {
        string dir;
        int v;
        using (var p = new Play().Do("wait 3"))
        {
            dir = p.Dir;
            Save.SetPlayerMoney(900);
            Save.UseMoney(100);
            p.Do("wait 0.1");
            v = Save.GetLocalSavedVersion();
        }
        // No wait here: the local save is edited before the login that compares versions has run.
        // With the default device and a null server folder, the launch uses dir/server, the first
        // launch's server.
        using (var p = new Play(dir))
        {
            Save.SetLocalSavedVersion(v + 5);
            Save.SetPlayerMoney(4321);
            p.Do("wait 3");
            Assert.Equal(4321, Save.GetPlayerMoney());
            JsonObject cloud = Cloud(p);
            Assert.Equal("4321", cloud["PlayerMoney"].ToString());
            // The local version was set to v + 5 and the cloud shows v + 6, so the upload at login
            // stores one more than the local version.
            Assert.Equal((v + 6).ToString(), cloud["SavedDataVersion"].ToString());
        }
        // Delaying the server keeps its answer out until after the 2.5 s check, while the menu
        // still shows the local 5. The variable is process-wide, so finally clears it for later
        // tests.
        Environment.SetEnvironmentVariable("GAME_SERVER_DELAY", "3");
        try
        {
            using var p = new Play(dir);
            Save.SetLocalSavedVersion(v);
            Save.SetPlayerMoney(5);
            p.Do("wait 2.5");
            Assert.Contains("Text_Num \"5\"", p.Screen);
            p.Do("wait 5");
            Assert.Equal(4321, Save.GetPlayerMoney());
            // The cloud's v + 6 was newer than the local v, so both money and version were taken
            // from it.
            Assert.Equal(v + 6, Save.GetLocalSavedVersion());
            Assert.Contains("Text_Num \"4321\"", p.Screen);
        }
        finally { Environment.SetEnvironmentVariable("GAME_SERVER_DELAY", null); }
    }

    /// <summary>
    /// A first launch writes statistics under the old board names directly. A second install of the
    /// same device sums them into the current boards: headshots 12 + 3 = 15, kills 40 + 10 = 50. A
    /// third launch on that install's data folder must not add them again.
    /// </summary>
    [Fact]
    public void TheOldBoardsAreSummedIntoTheCurrentOnesOncePerInstall()
    {
        string server, dir;
        using (var p = new Play().Do("wait 3"))
        {
            server = Server(p);
            var old = new Dictionary<string, int> { ["GlobalHeadShotLeaderboard"] = 12, ["GlobalKillLeaderboard"] = 40, ["GlobalHeadShotLeaderboard2"] = 3, ["GlobalKillLeaderboard2"] = 10 };
            PlayFabClientAPI.UpdatePlayerStatistics(new UpdatePlayerStatisticsRequest { Statistics = old.Select(e => new StatisticUpdate { StatisticName = e.Key, Value = e.Value }).ToList() }, null, null);
            p.Do("wait 0.1");
        }
        using (var p = new Play(null, "device-a", server).Do("wait 3"))
        {
            dir = p.Dir;
            // During login the second launch writes statistics twice and flags that the boards
            // need downloading.
            Assert.Equal(2, Regex.Matches(p.Log.ToString(), "UpdatePlayerStatistics ").Count);
            Assert.Equal(1, Save.GetIsNeedDownLoadLeaderboard());
            Pf.DownloadGlobalLeaderBoard();
            Pf.DownloadSelfCountryLeaderBoard();
            p.Do("wait 0.1");
            Assert.Equal(15, Pf.GetSelfHeadShotRankInfo()._maxRankItemCount);
            Assert.Equal(50, Pf.GetSelfKillRankInfo()._maxRankItemCount);
        }
        // With the same data folder no statistics are written at login, so the kill count stays 50
        // instead of 100.
        using (var p = new Play(dir, "device-a", server).Do("wait 3"))
        {
            Assert.DoesNotContain("UpdatePlayerStatistics", p.Log.ToString());
            Pf.DownloadSelfCountryLeaderBoard();
            p.Do("wait 0.1");
            Assert.Equal(50, Pf.GetSelfKillRankInfo()._maxRankItemCount);
        }
    }

    /// <summary>
    /// Title data read at login fills the manager's ad and recommendation settings, and custom
    /// events are logged only once the player is signed in: one raised before login never appears,
    /// even after the wait.
    /// </summary>
    [Fact]
    public void TitleDataIsReadAtLoginAndEventsAreWrittenAfterIt()
    {
        // A device whose numbers are written with a decimal comma reads the title data's dotted ones.
        var comma = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.InvariantCulture.Clone();
        (comma.NumberFormat.NumberDecimalSeparator, comma.NumberFormat.NumberGroupSeparator) = (",", " ");
        var before = System.Globalization.CultureInfo.CurrentCulture;
        // Set before Play is built so the whole login parses numbers under the comma culture.
        System.Globalization.CultureInfo.CurrentCulture = comma;
        using var p = new Play();
        Pf.TriggerCustomEvent("before_login");
        p.Do("wait 3");
        Pf.TriggerCustomEvent("after_login");
        p.Do("wait 0.1");
        // Restored before the asserts, so a failing assert cannot leave the comma culture in place
        // for later tests.
        System.Globalization.CultureInfo.CurrentCulture = before;
        Assert.Equal(new[] { "US", "CA", "GB" }, Pf.unityAdsFirstList);
        Assert.True(Pf.isHighlyRecommentedDataAlreadyDownload);
        Assert.Equal(1, Pf.showInterval);
        Assert.Equal("com.example.othergame", Pf.adHighRecommentedMessageList.Single().recommentedPackageName);
        // The recommended game's image version is kept in PlayerPrefs under its package name plus
        // .Version.
        Assert.Equal(1, PlayerPrefs.GetInt("com.example.othergame.Version"));
        Assert.DoesNotContain("title event before_login", p.Log.ToString());
        Assert.Contains("title event after_login from " + Pf.GetSelfPlayFabId(), p.Log.ToString());
    }

    /// <summary>
    /// device-a posts 3 kills and 7 headshots; device-b posts 4 and 5 kills and 2 headshots, then
    /// opens the boards. A third launch under a slowed server opens them before login and waits for
    /// them to fill.
    /// </summary>
    [Fact]
    public void TheBoardsListBothDevicesInStatisticOrder()
    {
        string server, a;
        using (var p = new Play().Do("wait 3"))
        {
            Pf.UpdateCurrentGameLeaderboard(3);
            // true posts headshots: the local kill total stays 3, as on device-b, where 4 + 5 give
            // 9 and the 2 headshots are not added.
            Pf.UpdateCurrentGameLeaderboard(7, true);
            p.Do("wait 0.1");
            server = Server(p);
            a = Save.GetSelfName();
            Assert.Equal(3, Save.GetKillNum());
        }
        using (var p = new Play(null, "device-b", server).Do("wait 3"))
        {
            Pf.UpdateCurrentGameLeaderboard(4);
            Pf.UpdateCurrentGameLeaderboard(5);
            Pf.UpdateCurrentGameLeaderboard(2, true);
            p.Do("push LeaderBoard", "wait 0.1");
            string b = Save.GetSelfName();
            Assert.Equal(9, Save.GetKillNum());
            // The window opens on the headshot board, highest first: device-a's 7 above device-b's
            // 2, which puts device-b at rank 2.
            Assert.Equal(new[] { a + "=7", b + "=2" }, Rows(p));
            string screen = p.Screen;
            Assert.Contains("Image_TitleImage image HeadShot", screen);
            Assert.Contains("Image_Rank image Rank2", screen);
            Assert.Matches($"Text_SelfRank \"2\"\\s+Image_SelfCountry image US\\s+Text_SelfName \"{b}\"\\s+Text_SelfKillNum \"2\"", screen);
            p.Do("click GloabalKillShotBtn", "wait 0.1");
            Assert.Equal(new[] { b + "=9", a + "=3" }, Rows(p));
            Assert.Contains("Text_SelfKillNum \"9\"", p.Screen);
            // One more kill gives 10; UpdateBtn reloads the board, so the row changes without
            // reopening the window.
            Pf.UpdateCurrentGameLeaderboard(1);
            p.Do("click UpdateBtn", "wait 0.1");
            Assert.Equal(new[] { b + "=10", a + "=3" }, Rows(p));
            Assert.DoesNotContain("DownLoadLeaderBoardTips", p.Screen);
        }
        Environment.SetEnvironmentVariable("GAME_SERVER_DELAY", "3");
        try
        {
            // At 2.1 s the delayed login has not finished, so the board opens empty behind the
            // Loading text; 5 s later both rows are there.
            using var p = new Play(null, "device-a", server).Do("wait 2.1", "push LeaderBoard");
            Assert.False(Pf.IsLoginedPlayFab);
            Assert.Contains("Text \"Loading...\"", p.Screen);
            Assert.Empty(Rows(p));
            p.Do("wait 5");
            Assert.Equal(2, Rows(p).Length);
            Assert.DoesNotContain("Loading...", p.Screen);
        }
        finally { Environment.SetEnvironmentVariable("GAME_SERVER_DELAY", null); }
    }

    /// <summary>
    /// device-b's profile window rejects a two-character name and a name device-a already has, and
    /// sends a valid one when the window is closed. The head picked in its grid ends up locally, in
    /// the publisher data and in the cloud save.
    /// </summary>
    [Fact]
    public void TheProfileChecksTheNameSendsItOnLeavingAndSavesTheHead()
    {
        string server, taken;
        using (var p = new Play().Do("wait 3"))
        {
            server = Server(p);
            taken = Save.GetSelfName();
        }
        using var q = new Play(null, "device-b", server).Do("wait 3", "push SelfProfile", "wait 0.2");
        string own = Save.GetSelfName();
        string screen = q.Screen;
        Assert.Contains($"input \"{own}\"", screen);
        Assert.Contains("Text_SelfCoinNum \"0\"", screen);
        // device-b has posted no kills, so the global count shows dashes.
        Assert.Contains("Text_GlobalKillNum \"---\"", screen);
        Assert.Matches("Text_WeaponName \"Pistol\"\\s+WeaponItem_Profile", screen);
        // Pistol's name is followed straight by the next item, while Shotgun's is followed by a
        // cost image and its $2.99 price.
        Assert.Matches("Text_WeaponName \"Shotgun\"\\s+Image_CostMoney\\s+Text_Price \"\\$2.99\"", screen);
        Assert.Equal(Color.white, GameObject.Find("Text_WeaponName").GetComponent<Text>().color);

        // Two characters fall short of the allowed length: the counter reads 2/16 in red and the
        // wrong-name tip appears; closing then leaves the name unchanged everywhere.
        q.Do("type InputField_SelfNameInputField Al");
        Assert.Contains("Text_LengthTips \"2/16\"", q.Screen);
        Assert.Contains("Text_WrongTips", q.Screen);
        Assert.Equal(Color.red, GameObject.Find("Text_LengthTips").GetComponent<Text>().color);
        q.Do("click Button_Close", "wait 0.1");
        Assert.Equal(own, Save.GetSelfName());
        Assert.Equal(own, ServerName(q));

        // A name already held by device-a's account is refused by the server, logged as
        // NameNotAvailable, and the old name stays.
        q.Do("push SelfProfile", "type InputField_SelfNameInputField " + taken, "click Button_Close", "wait 0.1");
        Assert.Contains("NameNotAvailable", q.Log.ToString());
        Assert.Equal(own, ServerName(q));
        q.Do("push SelfProfile", "type InputField_SelfNameInputField Sharpshooter", "click Button_Close", "wait 0.1");
        Assert.Equal("Sharpshooter", ServerName(q));

        q.Do("push SelfProfile", "click Button_ChangeSelfHead");
        // The next head in turn, wrapping 6 to 1: head 3 gives 4, head 6 gives 1, so for a head in
        // 1..6 the pick differs from the current one and stays in range.
        int pick = Save.GetSelfHeadSpriteIndex() % 6 + 1;
        // Grid children are zero-based, so head pick is child pick - 1; its Button_Choose is
        // clicked through the event system.
        EventSystem.Click(GameObject.Find("GridLayoutGroup_HeadImageContainer").transform.GetChild(pick - 1).Find("Button_Choose").gameObject);
        q.Do("click Button_Back", "wait 0.1");
        Assert.Equal(pick, Save.GetSelfHeadSpriteIndex());
        Assert.Equal(pick.ToString(), Data(q)["HeadSpriteIndex"]);
        Assert.Equal(pick.ToString(), Cloud(q)["HeadIndex"].ToString());
        Assert.Contains($"Image_SelfHead image HeadSprite{pick}", q.Screen);
    }

    /// <summary>
    /// UpdateDisplayName shapes names before sending: 2 characters are padded with spaces to 5, 30
    /// are cut to 24, and an empty name becomes Guest both locally and on the server. Each
    /// ServerName call waits, so each update has landed before it is read.
    /// </summary>
    [Fact]
    public void TheManagerPadsAndCutsNamesBeforeSendingThem()
    {
        using var p = new Play().Do("wait 3");
        Pf.UpdateDisplayName("Al");
        Assert.Equal("Al   ", ServerName(p));
        Pf.UpdateDisplayName(new string('x', 30));
        Assert.Equal(new string('x', 24), ServerName(p));
        Pf.UpdateDisplayName("");
        Assert.Equal("Guest", ServerName(p));
        Assert.Equal("Guest", Save.GetSelfName());
    }

    /// <summary>
    /// The first Buy click is refused by the store, so nothing changes; once TestPays is set, the
    /// same click grants the Shotgun, stores it in the weapon string and the cloud, removes its
    /// price and logs the purchase event.
    /// </summary>
    [Fact]
    public void ARealMoneyWeaponIsOwnedOnlyWhenTheStorePays()
    {
        using var p = new Play().Do("wait 3", "push SelfProfile", "click Button_Buy", "wait 0.1");
        Assert.Contains("[Store] purchase of com.example.fpsshooter.shotgun not paid", p.Log.ToString());
        Assert.False(WeaponManager.Instance.weapons[2].owned);
        // The weapon string holds one 0 or 1 per weapon; position 2 is the Shotgun.
        Assert.Equal('0', PlayerPrefs.GetString("weapon")[2]);

        // A static flag of the test store: from here on, purchases are paid.
        StandardPurchasingModule.TestPays = true;
        p.Do("click Button_Buy", "wait 0.1");
        Assert.True(WeaponManager.Instance.weapons[2].owned);
        // After payment, entries 0 to 2 are owned: 1110000.
        Assert.Equal("1110000", PlayerPrefs.GetString("weapon"));
        Assert.Equal("1110000", Cloud(p)["Weapon"].ToString());
        Assert.DoesNotMatch("Text_WeaponName \"Shotgun\"\\s+Image_CostMoney", p.Screen);
        Assert.Contains("title event Event_Buy_PackageWeapon_Profile_Shotgun", p.Log.ToString());
    }

    /// <summary>
    /// The same store gate for a locked map: ChooseMapBtn5 stays at 0 and shows its lock until a
    /// paid purchase sets it to 1 and closes the locked tips.
    /// </summary>
    [Fact]
    public void AMapIsUnlockedByPurchaseOnlyWhenTheStorePays()
    {
        using var p = new Play().Do("wait 3", "click Button_Map", "wait 0.1", "click ChooseMapBtn5", "wait 0.1");
        // The chooser keeps its buy button hidden (MapLevelPlane.OnEnable); this is its click.
        Button buy = GameUtility.FindDeepChild<Button>(GameObject.Find("LevelLockedTips"), "Button_UnlockMap");
        buy.onClick.Invoke();
        p.Do("wait 0.1");
        Assert.Contains("[Store] purchase of com.map.unlock not paid", p.Log.ToString());
        Assert.Equal(0, Save.GetIsUnLockedNum("ChooseMapBtn5"));
        // Selected but still locked: the lock image follows the selection marker in the screen
        // dump.
        Assert.Matches("ChooseMapBtn5 button\\s+Image_Selected image Selected\\s+Image_Locked", p.Screen);

        StandardPurchasingModule.TestPays = true;
        buy.onClick.Invoke();
        p.Do("wait 0.1");
        Assert.Equal(1, Save.GetIsUnLockedNum("ChooseMapBtn5"));
        Assert.DoesNotMatch("ChooseMapBtn5 button\\s+Image_Selected image Selected\\s+Image_Locked", p.Screen);
        Assert.DoesNotContain("LevelLockedTips", p.Screen);
        Assert.Contains("title event Event_Unlock_MapLevelPlane_ChooseMapBtn5", p.Log.ToString());
    }
}
