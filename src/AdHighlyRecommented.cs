/*
 * Shows or hides a recommended-app popup under the child RecommentedSonTrans, deciding from a play
 * counter checked against a server-provided interval. CheckIsShowAdHighlyRecommented is the entry
 * point. When it shows the popup, it uses the first server message if that message's image
 * finished downloading, otherwise the inspector's teamSprite, and then starts a looping pulse
 * tween on AnimationLayerTrans. The close button only hides the popup, while the download button
 * and the app image hide it and also send a message to the Android side.
 */
using DG.Tweening;
using TelneDor.Services.Promotion;
using UnityEngine;
using UnityEngine.UI;

public class AdHighlyRecommented : MonoBehaviour
{

    private Transform _recommentedSonTrans;

    private Transform _animationLayerTrans;

    private Image _recommentedImg;

    private Button _closeBtn;
    private Button _recommentedBgBtn;
    private Button _openBtn;
    private Button _selfAppBtn;
    public Sprite teamSprite;

    private AdHighlyRecommentedMessage _recommentedMessage;

    private Tweener _animationTweener;

    private void Awake()
    {
        _recommentedSonTrans = GameUtility.FindDeepChild(gameObject, "RecommentedSonTrans");
        _animationLayerTrans = GameUtility.FindDeepChild(_recommentedSonTrans.gameObject, "AnimationLayerTrans");
        _recommentedImg = GameUtility.FindDeepChild<Image>(_recommentedSonTrans.gameObject, "Image_App");
        _closeBtn = GameUtility.FindDeepChild<Button>(_recommentedSonTrans.gameObject, "Button_Close");
        _recommentedBgBtn = GameUtility.FindDeepChild<Button>(_recommentedSonTrans.gameObject, "Button_Bg");
        _openBtn = GameUtility.FindDeepChild<Button>(_recommentedSonTrans.gameObject, "Button_DownLoad");

        _selfAppBtn = _recommentedImg.GetComponent<Button>();
        // Close only hides; the download button and the app image's own Button share the open
        // handler.
        EventTriggerListener.OnClickAddListener(_closeBtn, HideAdHighlyRecommented, true);
        EventTriggerListener.OnClickAddListener(_openBtn, OnClickOpenBtn, true);
        EventTriggerListener.OnClickAddListener(_selfAppBtn, OnClickOpenBtn, true);
    }

    public void CheckIsShowAdHighlyRecommented(bool isNoCheckPlayTimes = false)
    {
        int showTimesSetByServer = PlayFabManager.instance.showInterval;
        bool isShow = false;
        // The counter resets only when it reaches the interval. With an interval of 3, values 0 to
        // 2 hide the popup unless forced, and 3 shows it and sets the counter back to 0; a forced
        // show below the interval leaves the counter untouched.
        if (LoadingOnces.Instance.alreadyPlayTimes >= showTimesSetByServer)
        {
            isShow = true;
            LoadingOnces.Instance.alreadyPlayTimes = 0;
        }
        if (isShow || isNoCheckPlayTimes)
        {
            ShowAdHighlyRecommented();
        } else {
            HideAdHighlyRecommented();
        }
    }

    private void ShowAdHighlyRecommented()
    {
        _recommentedSonTrans.transform.gameObject.SetActive(true);
        // A fresh message each time keeps teamSprite out of the server list, and server data is
        // used only when a message exists and its image download succeeded.
        _recommentedMessage = new AdHighlyRecommentedMessage();
        if (PlayFabManager.instance.adHighRecommentedMessageList.Count > 0 && PlayFabManager.instance.isAdHighlyRecommentedImgDownLoadSuccess)
        {
            _recommentedMessage = PlayFabManager.instance.adHighRecommentedMessageList[0];
        }
        else
        {
            _recommentedMessage.imageSprite = teamSprite;
        }
        UpdateRecommentedMessage(_recommentedMessage);
        DoAnimations();
    }

    private void HideAdHighlyRecommented()
    {
        _recommentedSonTrans.transform.gameObject.SetActive(false);
        return;
    }

    private void UpdateRecommentedMessage(AdHighlyRecommentedMessage message)
    {
        _recommentedImg.sprite = message.imageSprite;
    }

    void OnClickOpenBtn()
    {
        // Hiding comes before the send, so the popup closes even when the send throws; the
        // exception is only logged.
        HideAdHighlyRecommented();
        try
        {
            gmTerminator.gm.gmst_sendMsgToAndroid("u3dToJava_msg", "20");
        }
        catch (System.Exception ex)
        {
            Debug.Log(this.gameObject.name + "=gmst_sendMsgToAndroid==needBack==20==" + ex);
        }
    }

    private void DoAnimations()
    {
        // Killing the previous tween stops repeated shows from stacking loops on the same
        // transform.
        if (_animationTweener != null) {
            _animationTweener.Kill();
        }
        // Resetting to 1 fixes the pulse range: the scale goes from 1 to 0.97 in 0.5 seconds and
        // back, and -1 keeps it looping until killed.
        _animationLayerTrans.transform.localScale = Vector3.one;
        _animationTweener = _animationLayerTrans.DOScale(0.97f, 0.5f);
        _animationTweener.SetEase(Ease.Linear);
        _animationTweener.SetLoops(-1, LoopType.Yoyo);
        _animationTweener.Play();
    }

    void OnDisable() {
        // Stops the endless pulse while the component is disabled; the next show builds a new
        // tween.
        _animationTweener.Kill();
    }

	// Update is called once per frame
	void Update () {
		
	}
}
