using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class LevelScratch
{
    readonly ITestOutputHelper o;
    public LevelScratch(ITestOutputHelper o) { this.o = o; }
    [Fact]
    public void Try()
    {
        Environment.SetEnvironmentVariable("GAME_TRACE", "1");
        using var p = new Play();
        p.Do("wait 3");
        GameConst.GetInstance().currentMapName = "ChooseMapBtn1";
        GameConst.GetInstance().currentMapLevel = 1;
        if (Environment.GetEnvironmentVariable("SCRATCH_OWN") != null) WeaponManager.Instance.weapons[int.Parse(Environment.GetEnvironmentVariable("SCRATCH_OWN"))].owned = true;
        UnityEngine.SceneManagement.SceneManager.LoadScene("cs4");
        p.Do("wait 0.1", "status", "show", "wait 2", "status", "fire", "status", "show");
        foreach (var c in (Environment.GetEnvironmentVariable("SCRATCH") ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries)) p.Do(c);
        o.WriteLine(p.Log.ToString());
    }
}
