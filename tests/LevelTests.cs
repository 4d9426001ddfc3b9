/*
 * Drives the cs4 level with the host's text commands and reads the outcome from scene objects, the
 * saved ArchiveData and vp_GlobalEventReturn queries. Level waits out the launch, saves how far
 * map 1 was reached, runs the test's setup, picks that level in the chooser and polls until cs4 is
 * active. Finish joins the result panel's three texts, so one string checks outcome, time and
 * reward. Enemies appear about two seconds after load, and the finish panel about two seconds
 * after the round ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The level: played through the host as a player would, from the menu.
public class LevelTests
{
    // Map 1 reached up to the level, the level chosen from the menu's toggles, then Play.
    static Play Level(int level, Action before = null)
    {
        var p = new Play();
        p.Do("wait 3");
        // Saving the reached level first is what makes the wanted level toggle selectable once the
        // chooser opens.
        ArchiveData.GetInstance().SetMapLevel("ChooseMapBtn1", level);
        // The hook runs in the menu before the chooser opens, so saved values it changes, such as
        // the grenade count, are in place when the level starts.
        before?.Invoke();
        p.Do("click Button_Play", "wait 0.5", "click ChooseMapBtn1", $"click Toggle_Map(Clone)#{level}", "click Button_Play");
        while (SceneManager.GetActiveScene().name != "cs4") p.Do("wait 0.02");
        // This leaves the level clock at 0.08 seconds or a little more, so a following wait 2
        // lands just past the two-second enemy spawn.
        p.Do("wait 0.08");
        return p;
    }

    static Health[] Enemies() => UnityEngine.Object.FindObjectsOfType<Health>();
    static vp_PlayerEventHandler Player() => GameObject.Find("Player").GetComponent<vp_PlayerEventHandler>();
    static string Weapon() => GameObject.Find("Player").GetComponent<vp_WeaponHandler>().CurrentWeapon.Type.DisplayName;
    /// <summary>
    /// A text that is not found gives null, which Join writes as empty, so a missing panel reads as
    /// two bars.
    /// </summary>
    static string Finish(Play p) => string.Join("|", new[] { "Text_Result", "Text_Time", "Text_Reward" }.Select(n => GameObject.Find(n)?.GetComponent<UnityEngine.UI.Text>().text));

    /// <summary>
    /// Refills appear in the same step as a kill, so the loop ends only when the level has no
    /// enemies left to send.
    /// </summary>
    static void KillAll(Play p)
    {
        while (Enemies().Length > 0) p.Do("damage Enemy(Clone) 1000");
    }

    [Fact]
    public void MapOneLevelOneFromTheMenuSpawnsTwoEnemiesAfterTwoSeconds()
    {
        using var p = new Play();
        p.Do("wait 3", "click Button_Play", "wait 0.5", "click ChooseMapBtn1", "wait 0.2", "click Button_Play", "wait 1");
        Assert.Equal("cs4", SceneManager.GetActiveScene().name);
        Assert.Contains("[PlayFab] title event Event_Start_Play_Map_ChooseMapBtn1_1", p.Log.ToString());
        Assert.NotNull(RenderSettings.skybox);
        Assert.Empty(Enemies());
        // Advancing to exactly 1.95 seconds since load, just short of the spawn, pins the spawn
        // between 1.95 and 2.05 seconds together with the next wait.
        p.Host.Wait(1.95f - Time.timeSinceLevelLoad);
        Assert.Empty(Enemies());
        p.Do("wait 0.1");
        Assert.Equal(2, Enemies().Length);
        Assert.All(Enemies(), e => Assert.Equal(2, e.maxHealth));
        Assert.Equal("2/2", vp_GlobalEventReturn<string>.Send("GetEnemyInfo"));
    }

    [Fact]
    public void KillingAllEnemiesWinsSavesTheNextLevelAndCreditsCoinsOnLeaving()
    {
        using var p = Level(1);
        // Five damage is more than each enemy's two health, so both die; the pause in between
        // changes nothing.
        p.Do("wait 2", "damage Enemy(Clone) 5", "damage Enemy(Clone) 5", "click Button_Pause", "click Button_Resume", "wait 1.9");
        Assert.Null(GameObject.Find("FinishPanel"));
        p.Do("wait 0.2");
        // The reward is 300 per kill: two kills give 600, the single kill in the timeout test
        // gives 300, and twelve kills at level 10 give 3600.
        Assert.Equal("Success|00:02|600", Finish(p));
        Assert.Null(GameObject.Find("Controllers"));
        Assert.Equal(2, ArchiveData.GetInstance().GetMapLevel("ChooseMapBtn1"));
        // The next level is saved at once, but the coins reach the balance only on going back to
        // the menu.
        Assert.Equal(0, ArchiveData.GetInstance().GetPlayerMoney());
        p.Do("click Button_FinishSetting", "click Button_BackMainIn");
        Assert.Equal("Start", SceneManager.GetActiveScene().name);
        Assert.Equal(600, ArchiveData.GetInstance().GetPlayerMoney());
    }

    [Fact]
    public void TimeOutOrDeathFailsPayingForKills()
    {
        using var p = Level(1);
        p.Do("wait 2", "damage Enemy(Clone) 5", "wait 86");
        // The round lasts 90 seconds: about 88 have passed here, leaving 2, and the failure panel
        // then shows 01:30.
        Assert.Equal(2, vp_GlobalEventReturn<int>.Send("GetTimeLeft"));
        Assert.Null(GameObject.Find("FinishPanel"));
        p.Do("wait 4.2");
        Assert.Equal("Failed|01:30|300", Finish(p));
        Assert.Contains("Time OUT!", p.Log.ToString());

        // After Reload the player dies half a second in, so the failure shows 00:00 and no kill
        // reward.
        p.Do("click Button_FinishSetting", "click Button_Reload", "wait 0.5", "damage Player 100", "wait 2.1");
        Assert.Equal("Failed|00:00|0", Finish(p));
        Assert.Equal(1, ArchiveData.GetInstance().GetMapLevel("ChooseMapBtn1"));
        p.Do("click Button_FinishSetting", "click Button_BackMainIn");
        // The 300 from the timed-out round plus 0 from the death are credited on leaving; a
        // failure leaves the saved level at 1.
        Assert.Equal(300, ArchiveData.GetInstance().GetPlayerMoney());
    }

    [Fact]
    public void PauseFreezesTheClockAndResumes()
    {
        using var p = Level(1);
        p.Do("wait 3", "click Button_Pause");
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("Text_Paused \"Paused\"", p.Screen);
        int left = vp_GlobalEventReturn<int>.Send("GetTimeLeft");
        p.Do("wait 10");
        Assert.Equal(left, vp_GlobalEventReturn<int>.Send("GetTimeLeft"));
        p.Do("click Button_Resume", "wait 3");
        Assert.Equal(1, Time.timeScale);
        Assert.Null(GameObject.Find("PausePanel"));
        Assert.Equal(left - 3, vp_GlobalEventReturn<int>.Send("GetTimeLeft"));
    }

    [Fact]
    public void ACompletedVideoDoublesTheReward()
    {
        using var p = Level(1);
        p.Do("wait 2", "damage Enemy(Clone) 5", "damage Enemy(Clone) 5", "wait 2.1");
        // An unfinished video leaves the reward at 600; 1.5 seconds later a finished one doubles
        // it to 1200 and removes the button, and the doubled sum is what leaving credits.
        AdIronSourcesManager.videoEndsUnfinished = true;
        p.Do("click Button_Double", "wait 0.1");
        Assert.Equal("Success|00:02|600", Finish(p));
        AdIronSourcesManager.videoEndsUnfinished = false;
        p.Do("wait 1.5", "click Button_Double", "wait 0.1");
        Assert.Equal("Success|00:02|1200", Finish(p));
        Assert.Null(GameObject.Find("Button_Double"));
        p.Do("click Button_FinishSetting", "click Button_BackMainIn");
        Assert.Equal(1200, ArchiveData.GetInstance().GetPlayerMoney());
    }

    [Fact]
    public void EveryFourthFinishedRoundAsksForARatingUnlessRated()
    {
        using var p = Level(1);
        for (int round = 1; round <= 4; round++)
        {
            Assert.DoesNotContain("ShowRateUs", p.Log.ToString());
            // Each pass dies, waits out the panel and reloads; the prompt is logged only after the
            // fourth finished round.
            p.Do("damage Player 100", "wait 4.1", "click Button_FinishSetting", "click Button_Reload");
        }
        Assert.Contains("RateUsManager.ShowRateUs(True)", p.Log.ToString());
        ArchiveData.GetInstance().SetIsRateUsFiveStars(1);
        // playTimes counts finished rounds, and the next finish takes it to 8; with the five-star
        // rating saved, no prompt follows.
        LoadingOnces.Instance.playTimes = 7;
        p.Log.Clear();
        p.Do("damage Player 100", "wait 4.1");
        Assert.Equal(8, LoadingOnces.Instance.playTimes);
        Assert.DoesNotContain("ShowRateUs", p.Log.ToString());
    }

    [Fact]
    public void ThePickerListsOwnedFirstThenUnownedByPriceAndEquipsOrOpensTheShop()
    {
        using var p = Level(1);
        string[] Grid(string name) => GameObject.Find(name).GetComponentsInChildren<WeaponChooseItemInGame>()
            .Select(i => GameUtility.FindDeepChild<UnityEngine.UI.Text>(i.gameObject, "Text_WeaponName").text).ToArray();
        p.Do("click Button_Weapon");
        // Owned weapons fill the first grid and unowned ones a second grid.
        Assert.Equal(new[] { "Pistol", "Revolver", "Grenade" }, Grid("GridLayOutGroup"));
        Assert.Equal(new[] { "Launcher", "Sniper", "Rifle", "Shotgun" }, Grid("GridLayOutGroup_Unowned"));
        p.Do("pick Revolver");
        Assert.Equal("Revolver", Weapon());
        Assert.Null(GameObject.Find("WeaponChoose"));

        // Picking an unowned weapon opens the shop and pauses the game; Back closes the shop and
        // restores timeScale 1.
        p.Do("click Button_Weapon", "pick Sniper");
        Assert.NotNull(GameObject.Find("ShopPlane"));
        Assert.Equal(0, Time.timeScale);
        p.Do("click Level/GameUI/ShopPlane/Button_Back");
        Assert.Null(GameObject.Find("ShopPlane"));
        Assert.Equal(1, Time.timeScale);

        // With no grenades left, Grenade drops out of the owned grid; the trial weapon Rifle shows
        // no cost and equips straight away without the shop.
        ArchiveData.GetInstance().SetGrenadeNum(0);
        WeaponManager.Instance.SetTryWeaponName("Rifle");
        p.Do("press WeaponChoose", "click Button_Weapon");
        Assert.Equal(new[] { "Pistol", "Revolver" }, Grid("GridLayOutGroup"));
        var rifle = UnityEngine.Object.FindObjectsOfType<WeaponChooseItemInGame>().Single(i => GameUtility.FindDeepChild<UnityEngine.UI.Text>(i.gameObject, "Text_WeaponName").text == "Rifle");
        Assert.False(GameUtility.FindDeepChild(rifle.gameObject, "Image_CostMoney").gameObject.activeSelf);
        p.Do("pick Rifle");
        Assert.Null(GameObject.Find("ShopPlane"));
        Assert.Null(GameObject.Find("WeaponChoose"));
    }

    [Fact]
    public void PickupsEquipWhenTouchedOrReturnToThePoolAndGrenadesUseTheSavedCount()
    {
        using var p = Level(3, () => ArchiveData.GetInstance().SetGrenadeNum(2));
        p.Do("wait 2", "damage Enemy(Clone) 100");
        PickUpWeaponItem first = UnityEngine.Object.FindObjectsOfType<PickUpWeaponItem>().Single();
        // A kill drops one pickup under the SpawnPool. It is still active 2.9 seconds later and
        // inactive by 5 seconds, while touching the next one equips its weapon and deactivates it
        // at once.
        Assert.Equal("SpawnPool", first.transform.parent.name);
        p.Do("wait 2.9");
        Assert.True(first.gameObject.activeSelf);
        p.Do("wait 2.1");
        Assert.False(first.gameObject.activeSelf);
        p.Do("damage Enemy(Clone) 100");
        PickUpWeaponItem second = UnityEngine.Object.FindObjectsOfType<PickUpWeaponItem>().Single();
        p.Do($"touch {second.name} Player");
        Assert.Equal(second.weaponName, Weapon());
        Assert.False(second.gameObject.activeSelf);

        p.Do("click Button_Weapon", "pick Grenade", "fire");
        // Throwing uses the saved count, taking 2 to 1; a second throw straight after is refused,
        // and two seconds later the last throw takes the count to 0 and the player falls back to
        // the Pistol.
        Assert.Equal(1, ArchiveData.GetInstance().GetGrenadeNum());
        Assert.Equal("Grenade", Weapon());
        p.Do("fire");
        Assert.Contains("fire: the weapon cannot fire now", p.Log.ToString());
        p.Do("wait 2", "fire");
        Assert.Equal(0, ArchiveData.GetInstance().GetGrenadeNum());
        Assert.Equal("Pistol", Weapon());
    }

    [Fact]
    public void SettingsReloadGoBackAndSendASensitivityOfAtLeastFiveHundredths()
    {
        using var p = Level(1);
        var input = GameObject.Find("Player").GetComponent<vp_FPInputMobile>();
        Assert.Equal(0.2f, input.MouseLookSensitivity);
        p.Do("click Button_Setting", "slide Slider 0.02");
        // The slider value 0.02 is saved as it is and shown as 2, but the player's look
        // sensitivity is held at no less than 0.05; 0.6 passes unchanged.
        Assert.Equal(0.05f, input.MouseLookSensitivity);
        Assert.Equal(0.02f, ArchiveData.GetInstance().GetSensivityValue());
        Assert.Contains("Text_SetValue \"2\"", p.Screen);
        p.Do("slide Slider 0.6");
        Assert.Equal(0.6f, input.MouseLookSensitivity);

        var controller = GameController.instance;
        p.Do("wait 3", "click Button_Reload");
        Assert.NotSame(controller, GameController.instance);
        Assert.True(Time.timeSinceLevelLoad < 0.1f);
        p.Do("click Button_Setting", "click Button_BackMainIn");
        Assert.Equal("Start", SceneManager.GetActiveScene().name);
        Assert.True(LoadingOnces.Instance.isShowAdsFromSettlement);
    }

    [Fact]
    public void TheHealthLabelShowsTheEnemyUnderTheCrosshairAndTheAxesMoveAndTurn()
    {
        using var p = Level(1);
        Assert.DoesNotContain("NameTips", p.Screen);
        p.Do("wait 2");
        // The label appears once the spawned enemy is under the crosshair, and one shot takes it
        // from 100% to 50%.
        Assert.Contains("NameTips \"HP: 100%\"", p.Screen);
        p.Do("fire");
        Assert.Contains("NameTips \"HP: 50%\"", p.Screen);

        p.Do("axis Vertical 1", "wait 1", "axis Vertical 0");
        // Full forward input for one second leaves the player about 5 along z, and full Mouse X
        // input for one second leaves it facing about 36 degrees, with no enemy under the
        // crosshair any more.
        Assert.InRange(GameObject.Find("Player").transform.position.z, 4.8f, 5.2f);
        p.Do("axis Mouse X 1", "wait 1", "axis Mouse X 0");
        Assert.InRange(GameObject.Find("Player").transform.eulerAngles.y, 35, 37);
        Assert.DoesNotContain("NameTips", p.Screen);

        p.Do("touch FireWater Player");
        Assert.True(Player().Dead.Active);
        p.Do("wait 2.1");
        Assert.StartsWith("Failed", Finish(p));
    }

    [Fact]
    public void TheLauncherShellFliesAndExplodesOnce()
    {
        using var p = Level(1, () => WeaponManager.Instance.weapons[5].owned = true);
        p.Do("wait 2", "click Button_Weapon", "pick Launcher", "fire");
        Assert.Equal(0, Player().CurrentWeaponClipCount.Get());
        int frames = 0;
        // Over 150 steps of 0.02 seconds the explosion object is seen in exactly one step, and at
        // least one enemy dies.
        for (int i = 0; i < 150; i++) { p.Host.Wait(0.02f); if (GameObject.Find("Explosion(Clone)") != null) frames++; }
        Assert.Equal(1, frames);
        Assert.True(Enemies().Length < 2);

        GameObject shell = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Game/Bullets/LauncherShell"));
        Collider player = GameObject.Find("Player").GetComponent<Collider>();
        shell.SendMessage("OnTriggerEnter", player);
        shell.SendMessage("OnTriggerEnter", player);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<vp_Explosion>());
    }

    [Fact]
    public void EnemyCountAndHealthFollowTheLevel()
    {
        // Each row gives the level, the enemies in total, their maximum health and how many are
        // alive at once two seconds in.
        foreach (var (level, count, health, alive) in new[] { (9, 8, 18, 2), (10, 12, 8, 3), (23, 12, 22, 3) })
        {
            using var p = Level(level);
            p.Do("wait 2");
            Assert.Equal($"{count}/{count}", vp_GlobalEventReturn<string>.Send("GetEnemyInfo"));
            Assert.Equal(alive, Enemies().Length);
            Assert.All(Enemies(), e => Assert.Equal(health, e.maxHealth));
        }
    }

    [Fact]
    public void SpawnsSpreadOverThePointsAndRefillsKeepThreeAliveUntilAllTwelveCame()
    {
        using var p = Level(10);
        p.Do("wait 2");
        var seen = new HashSet<Health>();
        var uses = new int[4];
        for (int killed = 0; killed < 12; killed++)
        {
            // The spawn points lie near z 10, 14, 18 and 22, and (z - 10) / 4 maps them to 0 to 3,
            // so an enemy at z 18 counts for point 2. Each enemy is counted once, when it is first
            // seen.
            foreach (Health e in Enemies().Where(seen.Add)) uses[(int)Math.Round((e.transform.position.z - 10) / 4)]++;
            // Refills keep three alive until fewer than three are still to come: after 10 kills, 2
            // remain.
            Assert.Equal(Math.Min(3, 12 - killed), Enemies().Length);
            Assert.InRange(uses.Max() - uses.Min(), 0, 1);
            p.Do("damage Enemy(Clone) 100");
        }
        Assert.Equal(new[] { 3, 3, 3, 3 }, uses);
        p.Do("wait 2.1");
        Assert.Equal("Success|00:02|3600", Finish(p));
    }

    [Fact]
    public void AWinTakesPrecedenceOverDeathInTheSameFrame()
    {
        using var p = Level(1);
        p.Do("wait 2", "damage Enemy(Clone) 5");
        Health.DamageTarget(Enemies().Single().gameObject, 5);
        // Both hits land in one step with no wait between; the player is dead, yet the result is a
        // win.
        Health.DamageTarget(GameObject.Find("Player"), 100);
        p.Do("wait 2.1");
        Assert.True(Player().Dead.Active);
        Assert.Equal("Success|00:02|600", Finish(p));
    }

    [Fact]
    public void TheSavedLevelOnlyRisesAndStopsAtForty()
    {
        using var p = Level(2, () => ArchiveData.GetInstance().SetMapLevel("ChooseMapBtn1", 5));
        p.Do("wait 2");
        KillAll(p);
        p.Do("wait 2.1");
        Assert.Equal(3, GameConst.GetInstance().currentMapLevel);
        // A win at level 2 moves play on to level 3 but leaves the saved 5, which is higher.
        Assert.Equal(5, ArchiveData.GetInstance().GetMapLevel("ChooseMapBtn1"));

        // At level 40 a win keeps the level at 40 and saves 40.
        GameConst.GetInstance().currentMapLevel = 40;
        p.Do("click Button_FinishSetting", "click Button_Reload", "wait 2.1");
        KillAll(p);
        p.Do("wait 2.1");
        Assert.Equal(40, GameConst.GetInstance().currentMapLevel);
        Assert.Equal(40, ArchiveData.GetInstance().GetMapLevel("ChooseMapBtn1"));
    }
}
