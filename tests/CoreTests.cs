/*
 * Checks three sets of rules through a Play session: one listener signature per event code in
 * EventManager, clamping and persistence in ArchiveData, and GameConst's scene names and unlock
 * sums. The archive test opens a second Play on the first one's Dir, so the values it reads back
 * come from what the first session saved.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The rules the game rests on: the event manager, the saved values, the map rules.
public class CoreTests
{
    [Fact]
    public void EventManagerKeepsOneSignaturePerCode()
    {
        using var p = new Play();
        var events = new EventManager();
        var heard = new List<string>();
        Action<int> first = n => heard.Add("first " + n);
        // The throwing listener is added first, yet first still hears 7 below, and the exception
        // text ends up in the Play log instead of escaping TriggerEvent.
        events.AddEventListener<int>("code", n => throw new InvalidOperationException("broken listener"));
        events.AddEventListener<int>("code", first);
        // A code keeps its first listener's signature; adding, removing or triggering with another
        // signature throws.
        Assert.Throws<Exception>(() => events.AddEventListener<string>("code", s => { }));
        Assert.Throws<Exception>(() => events.RemoveEventListener("code", () => { }));

        events.TriggerEvent<int>("code", 7);
        Assert.Equal(new[] { "first 7" }, heard);
        Assert.Contains("broken listener", p.Log.ToString());
        Assert.Throws<Exception>(() => events.TriggerEvent<string>("code", "x"));

        events.RemoveEventListener<int>("code", first);
        events.TriggerEvent<int>("code", 8);
        Assert.Equal(new[] { "first 7" }, heard);
        // An unknown code is a no-op for trigger and remove, and neither call registers it.
        events.TriggerEvent("unknown");
        events.RemoveEventListener("unknown", () => { });
        Assert.False(events.IsContainsEvent("unknown"));
    }

    [Fact]
    public void ArchiveDataClampsAndSurvivesARestart()
    {
        string dir;
        using (var p = new Play())
        {
            dir = p.Dir;
            ArchiveData data = ArchiveData.GetInstance();
            Assert.Equal(0, data.GetPlayerMoney());
            Assert.Equal(1, data.GetGrenadeNum());
            // A fresh save has level 1 on a map never played, and the literal text null as the
            // trial weapon.
            Assert.Equal(1, data.GetMapLevel("ChooseMapBtn3"));
            Assert.Equal("null", data.GetPlayerTryWeaponName());

            int oldBalance = -1;
            EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener<int>(EventStringEnum.OnMoneyNumChanged, old => oldBalance = old);
            // A negative amount adds coins, taking 0 to 500, and the event passes the balance from
            // before the change; spending 800 of 500 then stops at 0, not at -300.
            data.UseMoney(-500);
            Assert.Equal(0, oldBalance);
            data.UseMoney(800);
            Assert.Equal(500, oldBalance);
            Assert.Equal(0, data.GetPlayerMoney());

            data.SetGrenadeNum(-3);
            Assert.Equal(0, data.GetGrenadeNum());
            data.SetMapLevel("ChooseMapBtn3", 7);
            data.SetSensivityValue(0.35f);
        }
        using (var p = new Play(dir))
        {
            ArchiveData data = ArchiveData.GetInstance();
            Assert.Equal(0, data.GetGrenadeNum());
            Assert.Equal(7, data.GetMapLevel("ChooseMapBtn3"));
            Assert.Equal(0.35f, data.GetSensivityValue());
        }
    }

    [Fact]
    public void GameConstNamesScenesAndSumsEarlierMaps()
    {
        using var p = new Play();
        GameConst gc = GameConst.GetInstance();
        var scenes = new Dictionary<string, string> { ["ChooseMapBtn1"] = "cs4", ["ChooseMapBtn2"] = "cs2", ["ChooseMapBtn4"] = "cs1", ["ChooseMapBtn7"] = "cs7", [""] = "cs4" };
        foreach (var pair in scenes)
        {
            gc.currentMapName = pair.Key;
            Assert.Equal(pair.Value, gc.GetSceneName());
        }
        // Unplayed maps count as level 1, so maps 1 to 4 below index 5 sum to 4; with 40 and 12
        // saved the sum is 40 + 12 + 1 + 1, and index 2 counts only map 1.
        Assert.Equal(4, gc.DownMapIndexUnlockLevelNum(5));
        ArchiveData.GetInstance().SetMapLevel("ChooseMapBtn1", 40);
        ArchiveData.GetInstance().SetMapLevel("ChooseMapBtn2", 12);
        Assert.Equal(40 + 12 + 1 + 1, gc.DownMapIndexUnlockLevelNum(5));
        Assert.Equal(40, gc.DownMapIndexUnlockLevelNum(2));
    }
}
