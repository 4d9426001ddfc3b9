/*
 * Runs one timed combat round. Start derives the enemy count and health from the level, then
 * spawns enemies in small waves spread over the spawn points. More are topped up each time an
 * "EnemyDeath" global event arrives. While the state is INGAME, Update counts timeLeft down each
 * second and checks for success (every enemy generated and killed) or failure (player dead or time
 * out). Either result starts OnFinishStep, which shows the finish panel, advances and saves the
 * map level and sets the kill reward. The reward field is shared with the ad path, which doubles
 * it, and with OnDisable, which passes its negation to UseMoney.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AppAdvisory.VSRATE;
using AlviZa;
using UnityEngine;
using UnityEngine.AI;

public class GameController : MonoBehaviour, EventListener{

    /// <summary>
    /// Round state. Start moves it INIT to INGAME, pause toggles INGAME and PAUSED, and the end
    /// checks set SUCCESS or FAILD.
    /// </summary>
    public enum GameStatu { 
        NONE,
        PENDING,
        INGAME,
        FAILD,
        SUCCESS,
        PAUSED,
        INIT
    }

    /// <summary>
    /// Set in Awake, so it refers to the controller that woke most recently.
    /// </summary>
    public static GameController instance;

    public vp_PlayerEventHandler m_Player;
    public int totalGameTime = 90;
    public int rewardPerEnemy = 300;

    GameObject[] enemiesObjects;
    public List<Transform> enemiesSpwanPosition;
    public int enemiesCount;
    public RectTransform rt_Pause;
    public RectTransform rt_Finish;
    public RectTransform rt_Controllers;
    public AudioClip ac_Start;
    public AudioClip ac_Success;
    public AudioClip ac_Failed;
    public AudioSource audioSource;

    protected float enemyHealth = 10f;
    protected int timeLeft;

    protected GameStatu curStatu;
    protected int level;
    protected int enemyDeathCounter;
    protected int enemyGenerated;

    /// <summary>
    /// Counts how many enemies each spawn point has produced. SpawnEnemy looks entries up by the
    /// transforms in enemiesSpwanPosition, so the two must hold the same transforms.
    /// </summary>
    protected Dictionary<Transform, int> spawnCountByPoint;

    protected int reward;

    /// <summary>
    /// alreadySpawnEnemyCount counts enemies instantiated so far and livePeople counts those still
    /// alive. eachPerEnemy caps how many are kept alive at once: 3, or 2 below level 10.
    /// </summary>
    int alreadySpawnEnemyCount, livePeople, eachPerEnemy = 3;
    /// <summary>
    /// Gathers frame time until a full second has passed. The remainder is kept, so partial seconds
    /// are not lost.
    /// </summary>
    float gameTimeTicket;

    public void Awake() {
        instance = this;
        enemiesObjects = ResourceManager.GetInstance().GetEnemyObjects();
        ChangeSkyBox();
    }

    /// <summary>
    /// Besides subscribing to events, it applies the current sound volume and re-broadcasts the
    /// saved sensitivity, so listeners start with stored settings.
    /// </summary>
    public void OnEnable() {
        vp_GlobalEvent<Transform>.Register("EnemyDeath", OnEnemyDeath);
        vp_GlobalEventReturn<string>.Register("GetEnemyInfo", GetEnemyInfo);
        vp_GlobalEventReturn<int>.Register("GetCurrentLevel", GetCurrentLevel);
        vp_GlobalEventReturn<int>.Register("GetTimeLeft", GetTimeLeft);
        LeanTween.addListener((int)VPGameEvent.PAUSE, OnGamePause);
        LeanTween.addListener((int)VPGameEvent.DOUBLE_CLICK, OnDoubleClick);

        AudioSourcesVolume();

        RegisterEvent();
        TriggerNeedEvents();
    }

    public void OnDisable() {
        vp_GlobalEvent<Transform>.Unregister("EnemyDeath", OnEnemyDeath);
        vp_GlobalEventReturn<string>.Unregister("GetEnemyInfo", GetEnemyInfo);
        vp_GlobalEventReturn<int>.Unregister("GetCurrentLevel", GetCurrentLevel);
        vp_GlobalEventReturn<int>.Unregister("GetTimeLeft", GetTimeLeft);
        LeanTween.removeListener((int)VPGameEvent.PAUSE, OnGamePause);
        LeanTween.removeListener((int)VPGameEvent.DOUBLE_CLICK, OnDoubleClick);
        // Clears the global pause flag so leaving the scene while paused does not leave time
        // frozen.
        vp_TimeUtility.Paused = false;
        // reward is still 0 if the round never reached OnFinishStep, so nothing is passed then.
        ArchiveData.GetInstance().UseMoney(-reward);
        UnRegisterEvent();
    }

   
    public void RegisterEvent()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener("ON_VOLUME_CHANGED", AudioSourcesVolume);
    }

    public void TriggerNeedEvents()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent<float>("ON_SENSITIVITY_VALUE_CHANGED_EVENT", ArchiveData.GetInstance().GetSensivityValue());

    }

    private void AudioSourcesVolume()
    {
        float volume = AudioManager.instance.GetSourcesVolume();
        // Falls back to an AudioSource on the same object when none is assigned in the inspector.
        if (audioSource == null)
            audioSource = GetComponent<AudioSource>();
        audioSource.volume = volume;
    }


    public void UnRegisterEvent()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener("ON_VOLUME_CHANGED", AudioSourcesVolume);
    }
    void Start()
    {
        if (m_Player == null)
        {
            m_Player = GameObject.FindGameObjectWithTag("Player")
                                         .GetComponent<vp_PlayerEventHandler>();
        }
        if(enemiesObjects.Length == 0)
        {
            Debug.LogError("Dont have Emeny object to spwan!");
        }
        // If no spawn points were assigned, every object tagged "spwan" is used instead.
        if(enemiesSpwanPosition.Count == 0)
        {
            GameObject[] spwans = GameObject.FindGameObjectsWithTag("spwan");
            for(int i = 0;i < spwans.Length;i++)
            {
                enemiesSpwanPosition.Add(spwans[i].transform);
            }
        }

        // Every point starts at zero uses. A transform listed twice makes Dictionary.Add throw.
        spawnCountByPoint = new Dictionary<Transform, int>();
        foreach (Transform t in enemiesSpwanPosition)
        {
            spawnCountByPoint.Add(t, 0);
        }

        SetGameStatu(GameStatu.INIT);
        enemyDeathCounter = enemyGenerated = 0 ;
        level = GameConst.GetInstance().currentMapLevel;

        string current_mapName = GameConst.GetInstance().currentMapName;
        PlayFabManager.instance.TriggerCustomEvent
        (Analytics.startPlayMapEvent + current_mapName + "_" + level);

        LoadingOnces.Instance.currentLevel = level;
        Debug.Log(LoadingOnces.Instance.currentLevel);

        int enemyStartCount = GameConst.GetInstance().enemyStartCount;
        int enemyMaxCount = GameConst.GetInstance().enemyMaxCount;
        // For example, with enemyStartCount 5, level 1 gives 5 and level 4 gives 5 + 3 + 1 = 9.
        // The result is then capped at enemyMaxCount.
        enemiesCount = level == 1 ? enemyStartCount : enemyStartCount + (level - 1) + 1;
        if (enemiesCount > enemyMaxCount) 
            enemiesCount = enemyMaxCount;
        // Uses integer division. Level 1 gives 0 + 2 = 2, level 9 gives 18, level 10 gives 8 and
        // level 23 gives 16 + 6 = 22.
        enemyHealth = 8 * (level / 10) + (level % 10) * 2;

        timeLeft = totalGameTime;
        SetGameStatu(GameStatu.INGAME);
        if(audioSource && ac_Start)
            audioSource.PlayOneShot(ac_Start);

        // Below level 10, at most 2 enemies are alive at a time and at most 8 appear in total.
        if (level < 10)
        {
            eachPerEnemy = 2;
            enemiesCount = enemiesCount <= 8? enemiesCount: 8;
        }

        // The first wave arrives after a 2-second delay.
        StartCoroutine(DelayTimeCallBack(2.0f, SpawnEnemy));
    }
    /// <summary>
    /// Only INGAME runs the timer and the end checks. Once either check moves the state away from
    /// INGAME, OnFinish is not started again.
    /// </summary>
    void Update(){
        if (curStatu == GameStatu.INGAME) { 
            CheckGameStatu();
            GameTimeCounter();
        }
    }

    /// <summary>
    /// Picks a random skybox. The current one stays if the list is empty.
    /// </summary>
    void ChangeSkyBox() {
        List<Material> SkyBoxList = ResourceManager.GetInstance().SkyBoxList;
        if (SkyBoxList.Count > 0) {
            RenderSettings.skybox = SkyBoxList[UnityEngine.Random.Range(0, SkyBoxList.Count)];
        }
    }

    /// <summary>
    /// Logs the request, then shows a reward video only if one is loaded; otherwise nothing
    /// happens.
    /// </summary>
    protected void OnDoubleClick(LTEvent evt)
    {
        PlayFabManager.instance.TriggerCustomEvent(Analytics.watchRewardVideoAds + "_Settlement");
        if (AdIronSourcesManager.instance.IsRewardVideoLoaded())
        {
            AdIronSourcesManager.instance.ShowRewardVideo(OnVedioComplete);
        }
    }

    /// <summary>
    /// A completed video doubles the reward, marks the finish panel as doubled and shows the new
    /// amount there.
    /// </summary>
    protected void OnVedioComplete(bool complete)
    {
        if (complete)
        {
            ArchiveData.GetInstance().SetPlayerTryWeaponName("Coin");
            PlayFabManager.instance.TriggerCustomEvent(Analytics.watchVideoAdsSuccess + "_Settlement");
            reward *= 2;

            if (rt_Finish)
            {
                rt_Finish.GetComponent<UIFinish>().isDoubleReward = true;
                rt_Finish.GetComponent<UIFinish>().SetReward(reward);
            }
        }
    }

    /// <summary>
    /// Enemies not yet spawned count as remaining. For example, 9 enemies with 4 dead gives "5/9".
    /// </summary>
    string GetEnemyInfo() {
        return (enemiesCount - enemyDeathCounter).ToString() + "/" + enemiesCount;
    }

    public int GetLivePeople() {
        return enemiesCount - enemyDeathCounter;
    }

    /// <summary>
    /// Tops up a wave when fewer than eachPerEnemy are alive and some enemies have not spawned yet,
    /// then broadcasts the remaining count.
    /// </summary>
    void OnEnemyDeath(Transform t) {
        enemyDeathCounter++;
        LivePeople--;
        if(LivePeople < eachPerEnemy && alreadySpawnEnemyCount < enemiesCount) {
            SpawnEnemy();
        }
        vp_GlobalEvent<int>.Send("UpdateEnemyRemain", enemiesCount - enemyDeathCounter);
    }

    /// <summary>
    /// Flips the global pause flag and shows or hides the pause panel to match.
    /// </summary>
    void OnGamePause(LTEvent evt)
    {
        vp_TimeUtility.Paused = !vp_TimeUtility.Paused;
        vp_Utility.Activate(rt_Pause.gameObject, vp_TimeUtility.Paused);

        // Only a running round pauses and only a paused one resumes, so a finished round stays
        // finished.
        if (vp_TimeUtility.Paused)
        {
            if (curStatu == GameStatu.INGAME)
                SetGameStatu(GameStatu.PAUSED);
        }
        else if (curStatu == GameStatu.PAUSED) {
            SetGameStatu(GameStatu.INGAME);
        }
    }

    public int GetCurrentLevel() {
        return level;
    }

    /// <summary>
    /// Clamps to 0 so callers never see a negative time.
    /// </summary>
    public int GetTimeLeft() {
        return timeLeft >= 0? timeLeft: 0;
    }

    int GetRemainEnemy() {
        return enemiesCount - enemyDeathCounter;
    }

    int GetTotalEnemy() {
        return enemiesCount;
    }

    public int LivePeople
    {
        get { return livePeople; }

        set { livePeople = value;}
    }

    /// <summary>
    /// Spawns enough to bring the living count up to eachPerEnemy, but never more than remain. For
    /// example, with 8 total, 7 spawned, eachPerEnemy 2 and 1 alive, remaining is 1. Since 1 / 2 is
    /// 0, it takes min(2 - 1, 1) = 1. A negative result becomes 0.
    /// </summary>
    void SpawnEnemy() {
        int canSpwanTime = 1;
        int remianCount = enemiesCount - alreadySpawnEnemyCount;
        int exceptSpawnCount = eachPerEnemy - livePeople;
        int toSpawnCount = ((remianCount / eachPerEnemy) < 1) ?
            ((remianCount <= 0) ? 0 : ((exceptSpawnCount < remianCount) ? exceptSpawnCount : remianCount)) : exceptSpawnCount;
        toSpawnCount = toSpawnCount <= 0 ? 0 : toSpawnCount;
        for (int i = 0; i < toSpawnCount; i++) {
            int ran = UnityEngine.Random.Range(0, enemiesSpwanPosition.Count);
            Transform spTransform = null;
            int step = 0;
            // Starts at a random point and walks the list circularly, looking for one used fewer
            // than canSpwanTime times. After each full lap the limit rises by one, so points fill
            // evenly before any is reused. The walk stops after 1000 steps.
            while (step < 1000)
            {
                if (spawnCountByPoint[enemiesSpwanPosition[ran]] < canSpwanTime)
                {
                    spTransform = enemiesSpwanPosition[ran];
                    break;
                }
                step++;
                ran++;
                ran = ran >= enemiesSpwanPosition.Count ? ran - enemiesSpwanPosition.Count : ran;
                if (step % (enemiesSpwanPosition.Count) == 0)
                {
                    canSpwanTime++;
                }
            }
            // Picks a random enemy prefab, moves it to the chosen point before enabling its
            // NavMeshAgent, sets its health, and switches about half of them to wander while idle.
            int index = UnityEngine.Random.Range(0, enemiesObjects.Length);
            GameObject enemy = Instantiate(enemiesObjects[index]);
            enemy.transform.position = spTransform.position;
            NavMeshAgent nav = enemy.GetComponent<NavMeshAgent>();
            nav.enabled = true;
            enemy.GetComponent<Health>().SetHP(enemyHealth);
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                enemy.SendMessage("SetIdleBehavioueType", ParagonAI.BaseScript.IdleBehaviour.Wander);
            }
            enemyGenerated++;
            spawnCountByPoint[spTransform]++;
        }
        // The counters are updated after the loop, so each pass uses the same livePeople value.
        LivePeople += toSpawnCount;
        alreadySpawnEnemyCount += toSpawnCount;
    }

    /// <summary>
    /// When timeLeft reaches 0 the round fails. Each full accumulated second decrements timeLeft
    /// and subtracts 1 from the accumulator, keeping the leftover fraction.
    /// </summary>
    void GameTimeCounter() {
        if (timeLeft > 0)
        {
            gameTimeTicket += Time.deltaTime;
            if (gameTimeTicket >= 1)
            {
                timeLeft--;
                gameTimeTicket--;
            }
        }
        else {
            print("Time OUT!");
            SetGameStatu(GameStatu.FAILD);
            OnFinish(false);
        }
        
    }

    /// <summary>
    /// Success needs every enemy generated and every generated enemy dead. It is checked before
    /// player death, so if both happen in the same frame the round counts as a win.
    /// </summary>
    void CheckGameStatu() {

        if (enemyDeathCounter >= enemyGenerated && enemyGenerated >= enemiesCount)
        {
            print("Success!");
            SetGameStatu(GameStatu.SUCCESS);
            OnFinish(true);
        }
        else if (m_Player.Dead.Active)
        {
            OnFinish(false);
            
            SetGameStatu(GameStatu.FAILD);
        }
    }

    /// <summary>
    /// RateUsDeal reads playTimes right after this increment.
    /// </summary>
    void GameEndAdsDeal()
    {
        LoadingOnces.Instance.playTimes++;       
        LoadingOnces.Instance.alreadyPlayTimes++;
    }

    void RateUsDeal()
    {
        // Prompts on every fourth play, after 2 seconds, unless the player rated five stars or
        // already rated badly.
        if (LoadingOnces.Instance.playTimes % 4 == 0 && ArchiveData.GetInstance().GetIsRateUsFiveStars() == 0 && !LoadingOnces.Instance.isRatedUsBad)
        {
            StartCoroutine(ShowRateDelay(2));
        }
    }

    IEnumerator ShowRateDelay(float time)
    {
        yield return new WaitForSeconds(time);
        RateUsManager.ShowRateUs(true);
        
    }

    void OnFinish(bool success) {
        StartCoroutine(OnFinishStep(success));
    }
    
    /// <summary>
    /// Waits 2 seconds before the finish screen. The elapsed time passed to the panel is
    /// totalGameTime - timeLeft, in seconds.
    /// </summary>
    IEnumerator OnFinishStep(bool success) { 
        yield return new WaitForSeconds(2.0f);
        vp_GlobalEvent.Send("GameOver");
        string mapName;
        vp_Utility.Activate(rt_Finish.gameObject, true);
        vp_Utility.Activate(rt_Pause.gameObject, false);
        vp_Utility.Activate(rt_Controllers.gameObject, false);
        rt_Finish.GetComponent<UIFinish>().SetGameEndValue(success, totalGameTime - timeLeft);

        mapName = GameConst.GetInstance().currentMapName;
        PlayFabManager.instance.TriggerCustomEvent
            (Analytics.endPlayMapEvent + mapName + "_"
            + ArchiveData.GetInstance().GetMapLevel(mapName));
        if (success)
        {
            // Advances to the next level, capped at eachMapLevelCount. The save is written only if
            // the new level is higher than the stored one, so replaying an earlier level never
            // lowers progress.
            int nextLevel = GameConst.GetInstance().currentMapLevel + 1;
            GameConst.GetInstance().currentMapLevel = nextLevel <= GameConfig.eachMapLevelCount? nextLevel: GameConfig.eachMapLevelCount;
            if (GameConst.GetInstance().currentMapLevel > ArchiveData.GetInstance().GetMapLevel(GameConst.GetInstance().currentMapName))
            {
                ArchiveData.GetInstance().SetMapLevel(GameConst.GetInstance().currentMapName, GameConst.GetInstance().currentMapLevel);
            }
            if (ac_Success && audioSource)
                audioSource.PlayOneShot(ac_Success);
        }
        else if (ac_Failed && audioSource)
            audioSource.PlayOneShot(ac_Failed);

        // set reward
        reward = enemyDeathCounter * rewardPerEnemy;
        // The reward is paid for kills even on failure. For example, 6 kills at 300 each gives
        // 1800.
        rt_Finish.GetComponent<UIFinish>().SetReward(reward);
        GameEndAdsDeal();
        RateUsDeal();
    }

    /// <summary>
    /// Changing the state has no side effects; it only records the new value.
    /// </summary>
    void SetGameStatu(GameStatu s) {
        if (curStatu != s)
        {
            curStatu = s;
        }
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so the delay stretches when time scaling changes.
    /// </summary>
    IEnumerator DelayTimeCallBack(float time, Action callBack)
    {
        yield return new WaitForSeconds(time);
        callBack();
    }

}
