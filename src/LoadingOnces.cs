using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using TelneDor.Services.Promotion;
using UnityEngine;

public class LoadingOnces : MonoBehaviour
{
    public static LoadingOnces Instance;
    public bool isLoaded;

    public bool systemLanguageIsEnglish = true;

    public int playTimes;

    public LanguageSource
        languageManager; // Editor上指定本地语言列表，并将此脚本依附到游戏物体上，也做一件设置GameObject为Dontdestroy类似的事

    public bool isRatedUsBad;
    public bool isToNextLevel;

    public int currentLevel;
    public GameLanguage currentGameLanguage;

    public float screenWidth;
    public float screenHeight;
    public bool isShowAdsFromSettlement;
    public bool isFirstAppShowHighRecommented;
    public bool isRetryCurrentLevel;
    public int alreadyPlayTimes;

    bool isNeedChanged;

    public bool isLogEnabled = true;
    GameMode gameMode = GameMode.GameMode_Enemy_PerUnit;

    public float
        fpsMeasuringDelta =
            0.5f; //Fps测量更新时间间隔，这个值越小，看到的FPS数值更新越频繁，同时也越耗CPU，在这里是500ms

    float timePassed; //计时器，累计当前测量周期内经过的时间
    int m_FrameCount; //每次回调的时候都自增1
    float m_FPS; //最后画到GUI上去的数值
    public bool isShowMapPlane; //是否显示Map界面

    void Awake()
    {
        currentGameLanguage = GameLanguage.English;
        Instance = this;
        Debug.unityLogger.logEnabled = true;
        DontDestroyOnLoad(gameObject);
        _ = PromotionManager.Instance;
    }

    // Use this for initialization
    void Start()
    {
        ResourceManager.GetInstance().LoadWeaponMessageThings();
        Application.targetFrameRate = (GameConfig.targetFrameRate);
        DealSystemLangugae();

#if UNITY_ANDROID
        Debug.unityLogger.logEnabled = true;
#endif
    }

    public void DealSystemLangugae()
    {
        if (Application.systemLanguage.ToString() == "Chinese" ||
            Application.systemLanguage.ToString() == GameLanguage.ChineseSimplified.ToString())
        {
            currentGameLanguage = GameLanguage.ChineseSimplified;

            LocalizationManager.CurrentLanguage = ("Chinese");
        }
        else if (Application.systemLanguage.ToString() == GameLanguage.ChineseTraditional.ToString())
        {
            LocalizationManager.CurrentLanguage = ("ChineseTraditional");
            currentGameLanguage = GameLanguage.ChineseTraditional;
        }
        else if (Application.systemLanguage.ToString() == GameLanguage.Japanese.ToString())
        {
            currentGameLanguage = GameLanguage.Japanese;
            LocalizationManager.CurrentLanguage = ("Japanese");
        }
        else if (Application.systemLanguage.ToString() == GameLanguage.Portuguese.ToString())
        {
            currentGameLanguage = GameLanguage.Portuguese;
            LocalizationManager.CurrentLanguage = ("Portuguese");
        }
        else
        {
            LocalizationManager.CurrentLanguage = "English";
            currentGameLanguage = GameLanguage.English;
        }
        currentGameLanguage = GameLanguage.ChineseSimplified;
        LocalizationManager.CurrentLanguage = "Chinese";
        Splash.instance.LoadScene();
    }

    public GameMode Enum_GameMode
    {
        get { return gameMode; }
        set { gameMode = value; }
    }

    private void Update()
    {
        if (GameConfig.isShowFps)
        {
            m_FrameCount = m_FrameCount + 1;
            timePassed = timePassed + UnityEngine.Time.deltaTime;

            if (timePassed > fpsMeasuringDelta)
            {
                m_FPS = m_FrameCount / timePassed;

                timePassed = 0;
                m_FrameCount = 0;
            }
        }
    }

    void OnGUI()
    {
        if (GameConfig.isShowFps)
        {
            GUIStyle fpsStyle = new GUIStyle();
            fpsStyle.normal.background = null; //这是设置背景填充的
            fpsStyle.normal.textColor = new Color(1.0f, 0.5f, 0.0f); //设置字体颜色的
            fpsStyle.fontSize = 40; //当然，这是字体大小

            GUI.Label(new Rect(140, 0, 200, 200), "FPS: " + m_FPS.ToString("f2"), fpsStyle);
        }
    }

    void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            Debug.Log("Game Pause 一切停止");
        }
        else
        {
            Time.timeScale = 1;
            Debug.Log("Game Enter 一切开始");
        }
    }

    IEnumerator WaitToChangeScreenOrientation()
    {
        yield return new WaitForSeconds(1.0f);
        if (Screen.orientation == ScreenOrientation.Portrait ||
            Screen.orientation == ScreenOrientation.PortraitUpsideDown)
        {
            Debug.Log("Update Game Screen   " + Screen.orientation + "  screenHeight     " + screenWidth +
                      "   screenHeight   " + screenHeight);
            Screen.orientation = ScreenOrientation.Portrait;
            yield return ScreenOrientation.Portrait;
            Screen.orientation = ScreenOrientation.LandscapeLeft;
        }
    }
}
