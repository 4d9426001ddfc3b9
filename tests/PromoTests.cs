/*
 * Launches the game against a loopback promotion server, or without one, and checks what the
 * promotion and cache code shows and stores: the rotating icon, the version check between cache
 * and download, the recommendation pop-up after a round, the more-games window and menu, and
 * helpers other code calls. Launch chooses whether the stub server runs and writes a title-data
 * file whose interval and image version each test can set. Settings live in environment variables,
 * which Dispose clears after each test, and downloads are waited for frame by frame with Until.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LoadTextures.Cache;
using TelneDor.Services.Promotion;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Downloads, cross-promotion, the recommendation pop-up, the more-games and old menu windows, and the
// parts offered to other code, with the loopback promotion server of stubs/PromoServer.
public class PromoTests : IDisposable
{
    // A port of this test process's own, so that other runs of the game on this machine do not meet its server.
    static readonly string Url = "http://127.0.0.1:" + FreePort();

    /// <summary>
    /// Binding to port 0 lets the system choose a free port; the listener is stopped at once so the
    /// port is free for the stub server to take.
    /// </summary>
    static int FreePort()
    {
        var l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        l.Start();
        int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    /// <summary>
    /// Sets the promotion settings before Play so the host starts with them, then writes title data
    /// into the launch's folder: one recommended game whose ShowInterval and AdItemVerison come
    /// from the arguments, with an image URL carrying a {GAME_PROMO_URL} token that resolves to the
    /// loopback server, as GET /recommend/othergame.png in the version test shows.
    /// </summary>
    static Play Launch(string dir = null, bool server = true, int showInterval = 1, int imageVersion = 1)
    {
        Environment.SetEnvironmentVariable("GAME_PROMO_SERVER", server ? "1" : null);
        Environment.SetEnvironmentVariable("GAME_PROMO_URL", Url);
        var p = new Play(dir);
        string data = Path.Combine(p.Dir, "title.json");
        File.WriteAllText(data, "{\"AdHighlyRecommentedMessage\":{\"ShowInterval\":" + showInterval + ",\"IsStartRecommented\":0,\"AdContent\":[" +
            "{\"RecommentedPackageName\":\"com.example.othergame\",\"ImageUrl\":\"{GAME_PROMO_URL}/recommend/othergame.png\",\"AdItemVerison\":" + imageVersion + "}]}}");
        Environment.SetEnvironmentVariable("GAME_TITLE_DATA", data);
        return p;
    }

    /// <summary>
    /// xUnit builds a new instance per test and disposes it afterwards, so these process-wide
    /// settings never reach the next test.
    /// </summary>
    public void Dispose()
    {
        foreach (string setting in new[] { "GAME_PROMO_SERVER", "GAME_PROMO_URL", "GAME_TITLE_DATA" }) Environment.SetEnvironmentVariable(setting, null);
    }

    static GameObject Go(string name) => GameObject.Find(name);
    static Sprite Img(string name) => Go(name).GetComponent<Image>().sprite;
    /// <summary>
    /// Downloaded files sit under data/Cache in the launch's folder, sorted by suffix, as in
    /// jpg/FarmDays.jpg or png/Shooter.png.
    /// </summary>
    static string Cache(Play p, string rel) => Path.Combine(p.Dir, "data", "Cache", rel);
    /// <summary>
    /// Counts log lines, not occurrences, that contain the text.
    /// </summary>
    static int Count(Play p, string text) => p.Log.ToString().Split('\n').Count(l => l.Contains(text));
    // Downloads take real time: frames run until the answer is in, for 10 s of game time at most.
    static void Until(Play p, Func<bool> answered) { for (int i = 0; i < 500 && !answered(); i++) p.Do("wait 0.02"); }

    /// <summary>
    /// The icon starts on StarRally, growing in, with the bling animating over it; about five
    /// seconds on it turns to FarmDays, whose click opens its store page, and five more seconds
    /// bring StarRally back. Shooter, though an image is cached for it from the config, is never
    /// shown.
    /// </summary>
    [Fact]
    public void PromotionIconShowsTheServersOtherGamesInTurnWithTheBlingAndOpensTheirPage()
    {
        using var p = Launch();
        p.Do("wait 2.2");
        Assert.Contains("[PromoServer] POST /promotionconfig 200 (config config1, version 0, current 1)", p.Log.ToString());
        Assert.Equal("StarRally", Img("AdsPromotionIcon").name);
        Assert.Equal(128, Img("AdsPromotionIcon").texture.width);
        // Between 0.3 and 0.99 the icon is still scaling up; 0.6 s later it sits at 1.
        Assert.InRange(Go("AdsPromotionIcon").transform.localScale.x, 0.3f, 0.99f);
        string frame = Img("BlingGif").name;
        p.Do("wait 0.2");
        Assert.StartsWith("Bling_", Img("BlingGif").name);
        Assert.NotEqual(frame, Img("BlingGif").name);
        p.Do("wait 0.4");
        Assert.Equal(1f, Go("AdsPromotionIcon").transform.localScale.x, 2);
        p.Do("wait 4.4");
        Assert.Equal("FarmDays", Img("AdsPromotionIcon").name);
        p.Do("click AdsPromotionIcon");
        Assert.Contains("[OpenURL] market://details?id=com.example.farmdays", p.Log.ToString());
        p.Do("wait 5");
        Assert.Equal("StarRally", Img("AdsPromotionIcon").name);
        Assert.DoesNotContain("Shooter", p.Screen);
    }

    /// <summary>
    /// Three launches on one folder: a first download, then matching versions served from the
    /// cache, then an older config version and a newer image version forcing downloads.
    /// </summary>
    [Fact]
    public void TheVersionCheckDecidesBetweenTheCacheAndADownload()
    {
        string dir;
        using (var p = Launch())
        {
            dir = p.Dir;
            p.Do("wait 3");
            Assert.Equal(1, PlayerPrefs.GetInt("AdsVersion"));
            Assert.True(File.Exists(Cache(p, "jpg/FarmDays.jpg")) && File.Exists(Cache(p, "png/Shooter.png")));
            Assert.True(File.Exists(Cache(p, "HighlyRecommend/png/com.example.othergame.png")));
            // The data file read here stores the config version the server sent.
            Assert.Contains("\"version\":1", File.ReadAllText(Path.Combine(dir, "data", "AqqBaMJfITdyW.txt")));
        }
        // Same config version and image version: the server sends no items and every image comes from the cache.
        using (var p = Launch(dir))
        {
            p.Do("wait 3");
            Assert.Contains("version 1, current 1)", p.Log.ToString());
            // Seven images are logged as already cached.
            Assert.Equal(7, Count(p, "Local Has Imgae, Not Load From Server"));
            Assert.Contains("file:///" + Cache(p, "png/StarRally.png"), p.Log.ToString());
            Assert.Equal("StarRally", Img("AdsPromotionIcon").name);
        }
        // An older config version and a newer image version: both download again over the cached files.
        using (var p = Launch(dir, imageVersion: 2))
        {
            // Set after launch but before the wait, so the version check at login sends 0, as the
            // log shows, and the server returns the items.
            PlayerPrefs.SetInt("AdsVersion", 0);
            p.Do("wait 3");
            Assert.Contains("version 0, current 1)", p.Log.ToString());
            Assert.Equal(0, Count(p, "Local Has Imgae"));
            Assert.Equal(6, Count(p, "Success  load"));
            Assert.Contains("GET /recommend/othergame.png", p.Log.ToString());
            // The stored image version follows the title data's new AdItemVerison of 2.
            Assert.Equal(2, PlayerPrefs.GetInt("com.example.othergame.Version"));
        }
    }

    /// <summary>
    /// With no server, the connection error is logged and the built-in list serves: three entries,
    /// two once the game itself is left out, rotating SkyRacer then TowerPuzzle. Nothing is
    /// downloaded, so no Cache folder is made.
    /// </summary>
    [Fact]
    public void AnUnreachableServerIsLoggedAndTheLocalListWithoutTheGameItselfServes()
    {
        using var p = Launch(server: false);
        p.Do("wait 3");
        Assert.Contains("[Error] www error :Connection refused", p.Log.ToString());
        Assert.Equal(new[] { "Sky Racer", "Tower Puzzle" }, PromotionManager.Instance.GetMoreGameIconListWithOutSelf().Select(a => a.name));
        Assert.Equal(3, PromotionManager.Instance.moreGameIconList.Count);
        Assert.Equal("SkyRacer", Img("AdsPromotionIcon").name);
        p.Do("wait 5");
        Assert.Equal("TowerPuzzle", Img("AdsPromotionIcon").name);
        p.Do("click AdsPromotionIcon");
        Assert.Contains("[OpenURL] market://details?id=com.example.towerpuzzle", p.Log.ToString());
        Assert.False(Directory.Exists(Cache(p, "")));
    }

    // A won round left from the finish panel, or a round left through the settings before it ends.
    static void PlayALevelAndGoBackToTheMenu(Play p, bool win)
    {
        // Starts a round from the menu; an active scene name starting with cs shows the level
        // loaded.
        p.Do("wait 3", "push GameMenu", "click UIRoot/UIRootFront/GameMenuPanel/GameMenu/Button_Play", "wait 2");
        Assert.StartsWith("cs", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // The win path hits the spawned enemy twice for 5 and waits for the finish panel; the
        // other path opens the settings mid-round. Both leave with Button_BackMainIn.
        if (win) p.Do("wait 1", "damage Enemy(Clone) 5", "damage Enemy(Clone) 5", "wait 2.1", "click Button_FinishSetting");
        else p.Do("click Button_Setting");
        p.Do("click Button_BackMainIn", "wait 1");
    }

    /// <summary>
    /// After a won round, the interstitial closes after the last Start scene load, then the pop-up
    /// shows the downloaded 600-wide othergame image; Download closes it and logs message 20 sent
    /// toward Android.
    /// </summary>
    [Fact]
    public void RecommendationPopUpShowsTheDownloadedImageAfterTheInterstitialWhenBackFromAFinishedRound()
    {
        using var p = Launch(showInterval: 1);
        PlayALevelAndGoBackToTheMenu(p, true);
        string log = p.Log.ToString();
        // LastIndexOf picks the final Start scene load, the return to the menu, so the ad must
        // come after it.
        Assert.True(log.IndexOf("Ads: interstitial closed") > log.LastIndexOf("[Scene] Start loaded"));
        Assert.Equal("othergame", Img("Image_App").name);
        Assert.Equal(600, Img("Image_App").texture.width);
        Assert.NotNull(Go("RecommentedSonTrans"));
        p.Do("click Button_DownLoad");
        Assert.Null(Go("RecommentedSonTrans"));
        Assert.Contains("gmTerminator.gmst_sendMsgToAndroid(u3dToJava_msg, 20)", p.Log.ToString());
    }

    /// <summary>
    /// Leaving mid-round with interval 1 still shows the interstitial, but no pop-up. With no
    /// server and interval 0, the pop-up opens on the Team sprite, and Close hides it without
    /// sending message 20.
    /// </summary>
    [Fact]
    public void RecommendationWaitsForTheServersIntervalAndCloses()
    {
        using (var p = Launch(showInterval: 1))
        {
            PlayALevelAndGoBackToTheMenu(p, false);
            Assert.Contains("Ads: interstitial closed", p.Log.ToString());
            Assert.Null(Go("RecommentedSonTrans"));
        }
        using (var p = Launch(server: false, showInterval: 0))
        {
            PlayALevelAndGoBackToTheMenu(p, false);
            Assert.Equal("Team", Img("Image_App").name);
            p.Do("click UIRoot/UIRootHelp/AdHighlyRecommented/RecommentedSonTrans/AnimationLayerTrans/Button_Close");
            Assert.Null(Go("RecommentedSonTrans"));
            Assert.DoesNotContain("u3dToJava_msg, 20", p.Log.ToString());
        }
    }

    /// <summary>
    /// More games lists only StarRally and FarmDays, each row's image being its icon, and opens the
    /// store page of a clicked row. The old menu then slides the chosen page to x = 0, pays 1000
    /// for a rewarded video with a tip that goes after 3 s, and its Play button loads map 1.
    /// </summary>
    [Fact]
    public void MoreGamesWindowListsTheOtherGamesAndTheOldMenuSlidesPlaysAndNotifies()
    {
        using var p = Launch();
        p.Do("wait 3", "send UIGameController PushMoreGame x");
        Text[] rows = Go("MoreGame").GetComponentsInChildren<Text>();
        Assert.Equal(new[] { "StarRally", "FarmDays" }, rows.Select(t => t.text));
        Assert.Equal("StarRally", rows[0].transform.parent.GetComponent<Image>().sprite.name);
        p.Do("click UIGameController/MoreGame/Content/Item_MoreGame(Clone)");
        Assert.Contains("[OpenURL] market://details?id=com.example.starrally", p.Log.ToString());
        p.Do("send UIGameController PopMoreGame x");
        Assert.Null(Go("MoreGame"));

        p.Do("push GameMenu", "click BtnShop", "wait 0.5");
        Assert.Equal(0f, Go("Shop").GetComponent<RectTransform>().anchoredPosition.x, 1);
        // Map sits two screen widths to the left while Shop is shown.
        Assert.Equal(-2f * Screen.width, Go("Map").GetComponent<RectTransform>().anchoredPosition.x, 1);
        Assert.Equal("ShopSelected", Img("BtnShop").name);
        p.Do("click BtnMap", "wait 0.5");
        Assert.Equal(0f, Go("Map").GetComponent<RectTransform>().anchoredPosition.x, 1);
        p.Do("click RewardButton", "wait 1.5");
        Assert.Contains("Ads: rewarded video shown", p.Log.ToString());
        Assert.Equal("You got 1000 !!!", Go("Tips").GetComponentInChildren<Text>().text);
        Assert.Equal("1000", Go("Text_Num").GetComponent<Text>().text);
        Assert.Equal(1000, PlayerPrefs.GetInt("PlayerMoney"));
        p.Do("wait 3");
        Assert.Null(Go("Tips"));
        p.Do("click UIRoot/UIRootFront/GameMenuPanel/GameMenu/Button_Play");
        Assert.Equal(UIType.Loading, UIMainController.GetInstance().GetCurrentUIType());
        Assert.Equal(1, GameValue.mapId);
        p.Do("wait 2");
        Assert.Equal(GameConst.GetInstance().GetSceneName(), UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// CacheManager.DownLoad calls back with the asset named after the id and keeps a copy under
    /// Cache/&lt;suffix&gt;/&lt;id&gt;.&lt;suffix&gt;: StarRally.jpg with id 7 becomes jpg/7.jpg,
    /// and the wav with id click becomes wav/click.wav.
    /// </summary>
    [Fact]
    public void CacheManagerDownloadsOnceAndHandsBackTheLocalCopyBySuffixAndId()
    {
        var textures = new List<Texture2D>();
        using (var p = Launch())
        {
            p.Do("wait 0.1");
            CacheManager.GetCache().DownLoad(Url + "/icons/StarRally.png", "7", (Texture2D t) => textures.Add(t));
            Until(p, () => textures.Count == 1);
            Assert.Equal(new[] { "7" }, textures.Select(t => t.name));
            Assert.Equal(128, textures[0].height);
            // Another URL under the same id 7 still answers with a texture named 7.
            CacheManager.GetCache().DownLoad(Url + "/icons/FarmDays.png", "7", (Texture2D t) => textures.Add(t));
            Until(p, () => textures.Count == 2);
            Assert.Equal(new[] { "7", "7" }, textures.Select(t => t.name));

            // Two downloads at once, of two kinds: each answer goes to its own caller, once.
            Sprite icon = null;
            CacheManager.GetCache().DownLoad(Url + "/icons/FarmDays.png", "8", (Texture2D t) => textures.Add(t));
            CacheManager.GetCache().DownLoad(Url + "/icons/StarRally.png", "9", (Sprite s) => icon = s);
            Until(p, () => textures.Count == 3 && icon != null);
            Assert.Equal(new[] { "7", "7", "8" }, textures.Select(t => t.name));
            Assert.Equal("9", icon.texture.name);

            // A failed download hands back nothing and leaves no cache file, so it is fetched again.
            Texture2D missing = new Texture2D(1, 1);
            // missing starts non-null so Until waits for the callback to set null; if it never
            // comes, 500 frames pass and Assert.Null fails.
            CacheManager.GetCache().DownLoad(Url + "/icons/Missing.png", "10", (Texture2D t) => missing = t);
            Until(p, () => missing == null);
            Assert.Null(missing);
            Assert.False(File.Exists(Cache(p, "png/10.png")));
        }
        // A fresh folder, so the jpg must be downloaded and cached anew.
        using (var p = Launch())
        {
            Sprite sprite = null;
            p.Do("wait 0.1");
            CacheManager.GetCache().DownLoad(Url + "/promo/StarRally.jpg", "7", (Sprite s) => sprite = s);
            Until(p, () => sprite != null);
            Assert.Equal(new Rect(0, 0, 512, 256), sprite.rect);
            Assert.True(File.Exists(Cache(p, "jpg/7.jpg")));
        }
        using (var p = Launch(server: false))
        {
            AudioClip clip = null;
            string wav = Path.Combine(AppContext.BaseDirectory, "Resources", "Music", "Sound_Button.wav");
            p.Do("wait 0.1");
            CacheManager.GetCache().DownLoad("file://" + wav, "click", (AudioClip c) => clip = c);
            Until(p, () => clip != null);
            Assert.Equal("click", clip.name);
            Assert.Equal(File.ReadAllBytes(wav), File.ReadAllBytes(Cache(p, "wav/click.wav")));
        }
    }

    /// <summary>
    /// Checks GameUtility on the menu, with no server running.
    /// </summary>
    [Fact]
    public void GameUtilityFindsDelaysFormatsCapturesAndDeletes()
    {
        using var p = Launch(server: false);
        p.Do("wait 3");
        GameUtility u = GameUtility.GetInstance();
        Assert.Equal("Image_App", GameUtility.FindDeepChild<Image>(Go("UIRoot"), "Image_App").name);
        Assert.Null(GameUtility.FindDeepChild(Go("UIRoot"), "Nothing"));
        var calls = new List<string>();
        u.DelayTime(0.5f, () => calls.Add("plain"));
        // With true, this call has still not run after 0.6 s on the menu, unlike the other two.
        u.DelayTime(0.5f, () => calls.Add("in game"), true);
        u.DelayTime(0.5f, (int n) => calls.Add("arg " + n), 3);
        p.Do("wait 0.4");
        Assert.Empty(calls);
        p.Do("wait 0.2");
        // The plain and argument calls fire between 0.4 and 0.6 s, in the order queued.
        Assert.Equal(new[] { "plain", "arg 3" }, calls);
        u.DelayTime(0.5f, () => calls.Add("stopped"));
        // Cancels the pending call: the count stays 2.
        u.stopAllDelayTime();
        p.Do("wait 0.6");
        Assert.Equal(2, calls.Count);
        Assert.Equal("02:05", GameUtility.SecondToMinute(125));
        // Minutes are not wrapped into hours: 6000 s is 100:00, and 125 s is 2 min 5 s.
        Assert.Equal("100:00", GameUtility.SecondToMinute(6000));
        // Seconds since the Unix epoch taken in local time: the epoch plus 100 s gives 100.
        Assert.Equal(100, GameUtility.ConvertDateTimeInt(TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1)).AddSeconds(100)));
        Sprite s = GameUtility.TextureToSprite(new Texture2D(40, 20));
        Assert.Equal((new Rect(0, 0, 40, 20), Vector2.zero), (s.rect, s.pivot));
        // Deleted first so the file read below is the one this capture writes.
        File.Delete(Application.dataPath + "/Screenshot.png");
        Texture2D shot = u.CaptureScreenshot2(new Rect(0, 0, 32, 16));
        var read = new Texture2D(1, 1);
        Assert.True(read.LoadImage(File.ReadAllBytes(Application.dataPath + "/Screenshot.png")));
        Assert.Equal((32, 16, 32, 16), (shot.width, shot.height, read.width, read.height));
        Transform grid = new GameObject("Grid").transform;
        for (int i = 0; i < 3; i++) new GameObject("Cell").transform.SetParent(grid);
        // Destroy takes effect at the end of the frame, so the three children remain until a frame
        // has run.
        GameUtility.DeleteAll(grid);
        Assert.Equal(3, grid.childCount);
        p.Do("wait 0.02");
        Assert.Equal(0, grid.childCount);
    }

    /// <summary>
    /// Builds UI effects on new objects and checks their results after set numbers of frames.
    /// </summary>
    [Fact]
    public void UIEffectsColourPulseScatterFlipTranslateAndAdapt()
    {
        using var p = Launch(server: false);
        p.Do("wait 3");
        var g = new GameObject("Gradient", typeof(RectTransform)).AddComponent<Gradient>();
        var vh = new VertexHelper();
        vh.AddUIVertexTriangleStream(new[] { 0f, 100f, 25f }.Select(y => new UIVertex { position = new Vector3(0, y, 0) }).ToList());
        // The red channel follows height between the lowest and highest vertex: y 0 gives 0, y 100
        // gives 255, y 25 gives 25/100 × 255 = 63.75, rounded to 64.
        g.ModifyMesh(vh);
        var verts = new List<UIVertex>();
        vh.GetUIVertexStream(verts);
        Assert.Equal(new byte[] { 0, 255, 64 }, verts.Select(v => v.color.r));

        var arrow = new GameObject("Arrow", typeof(RectTransform));
        arrow.AddComponent<Image>();
        arrow.AddComponent<ArrowColor>();
        // Alpha is 1 at 0.6 s and 105/255 at 1.1 s.
        p.Do("wait 0.6");
        Assert.Equal(1f, arrow.GetComponent<Image>().color.a);
        p.Do("wait 0.5");
        Assert.Equal(105f / 255, arrow.GetComponent<Image>().color.a, 3);

        var pulse = new GameObject("Pulse", typeof(RectTransform));
        // Built inactive so the Ring child exists, with its image off, before DoScaleAnimation is
        // enabled.
        pulse.SetActive(false);
        new GameObject("Ring", typeof(RectTransform)).transform.SetParent(pulse.transform);
        pulse.transform.GetChild(0).gameObject.AddComponent<Image>().enabled = false;
        pulse.AddComponent<DoScaleAnimation>();
        pulse.SetActive(true);
        p.Do("wait 1.8");
        // The second child is a copy of the ring: after 1.8 s its image is on, it is slightly
        // enlarged and at least half faded; 1.3 s later a third child exists.
        Transform copy = pulse.transform.GetChild(1);
        Assert.True(copy.GetComponent<Image>().enabled);
        Assert.InRange(copy.localScale.x, 1.01f, 1.2f);
        Assert.InRange(copy.GetComponent<Image>().color.a, 0.01f, 0.5f);
        p.Do("wait 1.3");
        Assert.Equal(3, pulse.transform.childCount);

        var hit = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Game/Particle/BulletHitGround_ShotGun"));
        Transform[] marks = hit.GetComponentsInChildren<Transform>().Where(t => t.parent == hit.transform && t.gameObject.activeSelf).ToArray();
        Assert.Equal(5, marks.Length);
        Assert.All(marks, m => Assert.True(Math.Abs(m.localPosition.x) <= 0.4f && m.localScale.x >= 1f && m.localScale.x <= 1.5f));
        Assert.True(marks.Select(m => m.localPosition).Distinct().Count() > 1);
        // Re-enabling the hit effect leaves six children under it one frame later.
        hit.SetActive(false);
        hit.SetActive(true);
        p.Do("wait 0.02");
        Assert.Equal(6, hit.transform.childCount);

        var ad = new GameObject("NativeAd", typeof(RectTransform));
        // Inactive until the flip target is assigned, so the components start with it set.
        ad.SetActive(false);
        var flip = ad.AddComponent<FlipNativeAd>();
        flip.flipObject = new GameObject("Face", typeof(RectTransform));
        flip.flipObject.transform.SetParent(ad.transform);
        ad.AddComponent<NativeADInGame>();
        ad.SetActive(true);
        p.Do("wait 0.02");
        NativeADInGame.ShowNative(new Vector3(10, 20, 0));
        Assert.Equal(new Vector3(10, 20, 0), ad.GetComponent<RectTransform>().anchoredPosition3D);
        Assert.True(flip.startFlip);
        // The face turns over: scale x is -1 at 0.3 s and back to 1 by 0.7 s.
        p.Do("wait 0.3");
        Assert.Equal(-1f, flip.flipObject.transform.localScale.x, 2);
        p.Do("wait 0.4");
        Assert.Equal(1f, flip.flipObject.transform.localScale.x, 2);
        NativeADInGame.Hide();
        Assert.False(flip.startFlip);
        Assert.Equal(Vector3.zero, ad.GetComponent<RectTransform>().anchoredPosition3D);
        // After a disable and enable, the static ShowNative still reaches this ad and restarts the
        // flip.
        ad.SetActive(false);
        ad.SetActive(true);
        NativeADInGame.ShowNative(new Vector3(10, 20, 0));
        Assert.True(flip.startFlip);

        // The language is set before the label exists, so after one frame it shows the Japanese
        // text.
        LoadingOnces.Instance.currentGameLanguage = GameLanguage.Japanese;
        var label = new GameObject("Label", typeof(RectTransform));
        label.AddComponent<Text>();
        var lang = label.AddComponent<DifferentLanguage>();
        (lang.english, lang.japanese) = ("Play", "Asobu");
        p.Do("wait 0.02");
        Assert.Equal("Asobu", label.GetComponent<Text>().text);

        var canvas = new GameObject("Canvas", typeof(RectTransform));
        canvas.SetActive(false);
        canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(1280, 720);
        canvas.AddComponent<Canvas>().scaleFactor = 1.5f;
        canvas.AddComponent<CanvasScaler>().matchWidthOrHeight = 0.5f;
        // After one frame UIAdaptation has set matchWidthOrHeight to 0 and copied the size
        // 1280x720 and scale 1.5 into its statics.
        canvas.AddComponent<UIAdaptation>();
        canvas.SetActive(true);
        p.Do("wait 0.02");
        Assert.Equal((0f, 1280f, 720f, 1.5f), (canvas.GetComponent<CanvasScaler>().matchWidthOrHeight, UIAdaptation.Width, UIAdaptation.Height, UIAdaptation.ScaleFactor));
        GameObject second = UnityEngine.Object.Instantiate(canvas);
        // A copy becomes the default manager; disabling it keeps the statics, and disabling the
        // original leaves no default manager.
        Assert.Same(second.GetComponent<UIAdaptation>(), UIAdaptation.defaultManager);
        second.SetActive(false);
        Assert.Equal(1280f, UIAdaptation.Width);
        canvas.SetActive(false);
        Assert.Null(UIAdaptation.defaultManager);

        // SetColor is found by name in the Game assembly and takes its target by reference: the
        // same colour returns false, while a different one returns true and is written back into
        // args[0].
        var set = Type.GetType("SetPropertyUtilityExt, Game").GetMethod("SetColor");
        object[] args = { Color.red, Color.red };
        Assert.False((bool)set.Invoke(null, args));
        args[1] = Color.white;
        Assert.True((bool)set.Invoke(null, args));
        Assert.Equal(Color.white, args[0]);
    }
}
