/*
 * Boots the game through Play: after one second the Splash scene still shows, but LoadingOnces
 * already exists with seven weapon descriptions loaded; by 2.5 seconds Start is active and the
 * launch defaults for language, owned weapons and screen width hold.
 */
using UnityEngine;
using Xunit;

public class LaunchTests
{
    [Fact]
    public void SplashLeadsIntoTheStartSceneWithTheManagersKept()
    {
        using var p = new Play();
        p.Do("wait 1");
        Assert.Equal("Splash", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        GameObject managers = GameObject.Find("LoadingOnces");
        Assert.True(managers);
        Assert.Equal(7, GameConst.GetInstance().WeaponMessageDeci.Count);
        Assert.Equal("Fires an exploding shell.", GameConst.GetInstance().WeaponMessageDeci["Launcher"].english_Des);

        p.Do("wait 1.5");
        Assert.Equal("Start", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // Assert.Same shows that the very same object outlived the scene change instead of being
        // built again.
        Assert.Same(managers, GameObject.Find("LoadingOnces"));
        Assert.Null(GameObject.Find("Splash"));
        Assert.NotNull(LoadingOnces.Instance);
        Assert.Equal(GameLanguage.ChineseSimplified, LoadingOnces.Instance.currentGameLanguage);
        Assert.NotNull(AudioManager.instance);
        Assert.NotNull(PlayFabManager.instance);
        Assert.True(WeaponManager.Instance.weapons[0].owned && !WeaponManager.Instance.weapons[2].owned);
        Assert.Equal(1920, LoadingOnces.Instance.screenWidth);
    }
}
