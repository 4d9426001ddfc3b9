/*
 * Settings window with close, reload, main-menu and quit buttons, plus music and sound toggles
 * that write to both the archive and the audio manager. Which buttons show depends on whether a
 * UIMainController instance exists. Closing either pops that controller or just deactivates this
 * object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Setting : UIBaseWindow {
    Button _btnClose;
    Button _btnReloadGame;
    Button _btnMainInterFace;
    Toggle _musicToggle;
    Toggle _soundToggle;
    Button _moreGameBtn;
    Button _leaveGameBtn;
    void Awake () {
        _btnClose = GameUtility.FindDeepChild<Button>(gameObject, "Button_Close");
        _btnReloadGame = GameUtility.FindDeepChild<Button>(gameObject, "Button_Reload");
        _btnMainInterFace = GameUtility.FindDeepChild<Button>(gameObject, "Button_BackMainIn");
        _musicToggle = GameUtility.FindDeepChild<Toggle>(gameObject, "Toggle_Music");
        _soundToggle = GameUtility.FindDeepChild<Toggle>(gameObject, "Toggle_Sound");
        _moreGameBtn = GameUtility.FindDeepChild<Button>(gameObject, "Button_MoreGame");
        _leaveGameBtn = GameUtility.FindDeepChild<Button>(gameObject, "Button_QuitGame");

        EventTriggerListener.OnClickAddListener(_btnClose, OnClickCloseBtn);
        EventTriggerListener.OnClickAddListener(_btnReloadGame, OnClickReloadBtn);
        EventTriggerListener.OnClickAddListener(_btnMainInterFace, OnClickMainInterFaceBtn);
        EventTriggerListener.OnClickAddListener(_leaveGameBtn, OnClickLeaveGame);
        EventTriggerListener.OnToggleValueChangedListener(_soundToggle, OnSoundToggleChanged);
        EventTriggerListener.OnToggleValueChangedListener(_musicToggle, OnMusicToggleChanged);
    }
    // Use this for initialization
    void Start () {
    }

    void OnEnable() {
        // When a UIMainController instance exists, the reload and back-to-main buttons are hidden
        // and the quit button is shown. Otherwise those buttons keep their scene state.
        if (UIMainController.GetInstance()) {
            _btnReloadGame.gameObject.SetActive(false);
            _btnMainInterFace.gameObject.SetActive(false);
            _moreGameBtn.gameObject.SetActive(true);
            _leaveGameBtn.gameObject.SetActive(true);
        }
        _moreGameBtn.gameObject.SetActive(false);
        // Assigning isOn fires the toggle handlers below whenever the stored value differs from
        // the current one, which writes that same value back.
        _musicToggle.isOn = ArchiveData.GetInstance().GetMusicIsOn();
        _soundToggle.isOn = ArchiveData.GetInstance().GetSoundIsOn();
    }

    void OnDisable() {
        
    }

    void OnSoundToggleChanged(bool isOn) {
        ArchiveData.GetInstance().SetSoundIsOn(isOn);
        AudioManager.instance.isSoundVolumeOn = isOn;
        // Only the sound toggle raises ON_VOLUME_CHANGED. The music toggle just updates the
        // archive and the AudioManager.
        EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent("ON_VOLUME_CHANGED");
    }

    void OnMusicToggleChanged(bool isOn) {
        ArchiveData.GetInstance().SetMusicIsOn(isOn);
        AudioManager.instance.isMusicVolumeOn = isOn;
    }

    void OnClickCloseBtn() {
        if (UIMainController.GetInstance()) {
            UIMainController.GetInstance().Pop();
        } else {
            this.gameObject.SetActive(false);
        }
    }

    void OnClickLeaveGame() {
        PlayFabManager.instance.ClearPlayFabData();
        // After the PlayFab data is cleared, the quit waits 0.1 seconds on a coroutine. That
        // coroutine stops if this object is deactivated first.
        StartCoroutine(DelayTimeCallback(0.1f, delegate () {
            Application.Quit();
        }));
    }

    void OnClickMainInterFaceBtn() {
        // Sets isShowAdsFromSettlement on LoadingOnces before the start scene load begins.
        LoadingOnces.Instance.isShowAdsFromSettlement = true;
        LoadingScenesManager.GetInstance.LoadStartScene();
    }

    void OnClickReloadBtn() {
        LoadingScenesManager.GetInstance.ReloadNowScene();
    }

    // Update is called once per frame
    void Update () {
    }

    /// <summary>
    /// Waits the given seconds of scaled game time, then runs the callback. With Time.timeScale at
    /// 0 it would not resume.
    /// </summary>
    IEnumerator DelayTimeCallback(float time, System.Action callBack) {
        yield return new WaitForSeconds(time);
        callBack();
    }
}
