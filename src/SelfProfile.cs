/*
 * Drives the player's profile window: it fills in the head icon, coins and global rank figures
 * from PlayFabManager and ArchiveData, edits the display name with a live length check, and
 * switches between the info view and the head picker. The name is submitted when the window exits
 * or is disabled, and only if it passes IsWrongInput. While active, the window refreshes on
 * "On_OnSelfInfoChanged" and blinks a hint image until the name field is first focused.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelfProfile : UIBaseWindow
{
    public static SelfProfile instance;
    private Image _selfHeadImg;
    private Button _changeHeadImgBtn;
    private InputField _nameInputField;
    private Button _closeBtn;
    private Text _selfCoinNumTxt;
    private Text _globalHeadShotRankTxt;
    private Text _globalKillNumTxt;
    private Text _globalHeadShotTxt;
    private Text _inputFieldContentTip;
    private Image _inputFieldContentImgTip;
    private Text _lengthTipsTxt;
    private Text _wrongTips;
    private Transform _selfInfoPlane;
    private ChangeHeadPlane _changeHeadPlane;
    private ChangeWeaponPlane _changeWeaponPlane;
    /// <summary>
    /// Set the first time the name field is focused after opening; OnPlaneEnable clears it so the
    /// blink can restart.
    /// </summary>
    private bool isForced;
    private void Awake()
    {
        instance = this;
        _selfHeadImg = GameUtility.FindDeepChild<Image>(gameObject, "Image_SelfHead");
        _changeHeadImgBtn = GameUtility.FindDeepChild<Button>(gameObject, "Button_ChangeSelfHead");
        _nameInputField = GameUtility.FindDeepChild<InputField>(gameObject, "InputField_SelfNameInputField");
        _closeBtn = GameUtility.FindDeepChild<Button>(gameObject, "Button_Close");
        _selfCoinNumTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text_SelfCoinNum");
        _globalHeadShotRankTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text_GlobalHeadShotRank");
        _globalKillNumTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text_GlobalKillNum");
        _globalHeadShotTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text_GlobalHeadShotNum");
        _changeHeadPlane = GameUtility.FindDeepChild<ChangeHeadPlane>(gameObject, "ChangeHeadPlane");
        _changeWeaponPlane = GameUtility.FindDeepChild<ChangeWeaponPlane>(gameObject, "ChangeWeaponPlane");
        _inputFieldContentTip = GameUtility.FindDeepChild<Text>(gameObject, "Text_InputTips");
        _inputFieldContentImgTip = GameUtility.FindDeepChild<Image>(gameObject, "Image_Tips");
        _lengthTipsTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text_LengthTips");
        _wrongTips = GameUtility.FindDeepChild<Text>(gameObject, "Text_WrongTips");
        _selfInfoPlane = GameUtility.FindDeepChild(gameObject, "SelfInfoPlane");
        _nameInputField.onValueChanged.AddListener(OnValueChanged);
        EventTriggerListener.OnClickAddListener(_changeHeadImgBtn, OnClickChangeHeadBtn);
        EventTriggerListener.OnClickAddListener(_closeBtn, OnClickCloseBtn);

    }

    void OnEnable()
    {
        // Paired with the removal in OnDisable, so the handler is registered only while the object
        // is active.
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener("On_OnSelfInfoChanged", UpdateSelfInfo);
    }

    void OnDisable()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener("On_OnSelfInfoChanged", UpdateSelfInfo);
    }

    /// <summary>
    /// Exit and disable both submit the name, so an edit is sent however the window is left,
    /// subject to the length check.
    /// </summary>
    public override void OnWindowExit()
    {
        SureNameInput();
    }

    public override void OnWindwoDisable()
    {
        SureNameInput();
    }

    public override void OnWindowEnable()
    {
        OnPlaneEnable();
    }

    public void OnPlaneEnable()
    {
        UpdateSelfInfo();
        isForced = false;
        _nameInputField.text = PlayFabManager.instance.GetSelfDisPlayName();
        _inputFieldContentTip.text = _nameInputField.text;
        _inputFieldContentTip.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
        // The 0.1 s delay lets the layout apply the preferred width before sizeDelta is read; e.g.
        // a 300-wide hint in a 250-wide field is switched to Unconstrained and set to 250.
        GameUtility.GetInstance().DelayTime(0.1f, () =>
        {
           Vector2 curSize = _inputFieldContentTip.GetComponent<RectTransform>().sizeDelta;
           if(curSize.x >= _nameInputField.GetComponent<RectTransform>().sizeDelta.x)
            {
                _inputFieldContentTip.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
                _inputFieldContentTip.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _nameInputField.GetComponent<RectTransform>().sizeDelta.x);
            }
            else
            {
                _inputFieldContentTip.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
            }
        });
        // Cancels any blink still pending from an earlier opening before starting a new one, so
        // two Invoke chains never run together.
        CancelInvoke("ShingTipsImg");
        ShingTipsImg();
        _selfInfoPlane.gameObject.SetActive(true);
        // Each opening starts on the info view with the head picker hidden.
        _changeHeadPlane.gameObject.SetActive(false);
    }

    private void OnValueChanged(string content)
    {
        // Any edit clears the hint text that held the stored name; the counter reads like "5/12"
        // for 5 characters with a limit of 12 and turns red while the name is invalid.
        _inputFieldContentTip.text = string.Empty;
        _lengthTipsTxt.text = content.Length + "/" + _nameInputField.characterLimit;
        _wrongTips.gameObject.SetActive(IsWrongInput());
        if (IsWrongInput())
        {
            _lengthTipsTxt.color = Color.red;
            _lengthTipsTxt.GetComponent<Outline>().effectColor = Color.red;
        }
        else
        {
            _lengthTipsTxt.GetComponent<Outline>().effectColor = Color.white;
            _lengthTipsTxt.color = Color.white;
        }
    }

    private void SureNameInput()
    {
        if (IsWrongInput())
            return;
        PlayFabManager.instance.UpdateDisplayName(_nameInputField.text);
    }

    private bool IsWrongInput()
    {
        // Valid names have 3 to characterLimit characters; e.g. "ab" is rejected and is never
        // submitted.
        if (_nameInputField.text.Length < 3 || _nameInputField.text.Length > _nameInputField.characterLimit)
            return true;
        return false;
    }

    private void OnClickChangeHeadBtn()
    {
        // The picker calls ShowSelfInfoPlane when it closes to bring this view back.
        _selfInfoPlane.gameObject.SetActive(false);
        _changeHeadPlane.gameObject.SetActive(true);
        _changeHeadPlane.UpdateHeadImageContainer();
    }

    public void ShowSelfInfoPlane()
    {
        _selfInfoPlane.gameObject.SetActive(true);
    }

    private void OnClickCloseBtn()
    {
        UIMainController.GetInstance().Pop();
    }

    private void ShingTipsImg()
    {
        // Flips the hint image and reschedules itself every 0.8 s, so it blinks until CancelInvoke
        // stops the chain.
        _inputFieldContentImgTip.gameObject.SetActive(!_inputFieldContentImgTip.gameObject.activeSelf);
        Invoke("ShingTipsImg", 0.8f);
    }

    private void UpdateSelfInfo()
    {
        int currentImageIndex = PlayFabManager.instance.GetHeadIconIndex();
        _selfHeadImg.sprite = ResourceManager.GetInstance().GetHeadSprite(currentImageIndex);
        _selfCoinNumTxt.text = ArchiveData.GetInstance().GetPlayerMoney() +"";
        // Missing rank info falls back to 0, which SetTxtContent shows as "---".
        SetTxtContent(_globalHeadShotRankTxt, PlayFabManager.instance.GetSelfHeadShotRankInfo() != null ? PlayFabManager.instance.GetSelfHeadShotRankInfo()._rank : 0);
        SetTxtContent(_globalHeadShotTxt, PlayFabManager.instance.GetSelfHeadShotRankInfo() != null ? PlayFabManager.instance.GetSelfHeadShotRankInfo()._maxRankItemCount : 0);
        SetTxtContent(_globalKillNumTxt, PlayFabManager.instance.GetSelfKillRankInfo() != null ? PlayFabManager.instance.GetSelfKillRankInfo()._maxRankItemCount : 0);
    }

    private void SetTxtContent(Text targetTxt, int num)
    {
        // Values below 1 show as "---"; e.g. 0 gives "---" and 7 gives "7".
        targetTxt.text = num >= 1 ? num + "" : "---";
    }

    // Update is called once per frame
    void Update()
    {
        // On the first focused frame the blink stops and the hint image is hidden; isForced keeps
        // this from repeating each frame.
        if(_nameInputField.isFocused && !isForced)
        {
            isForced = true;
            CancelInvoke("ShingTipsImg");
            _inputFieldContentImgTip.gameObject.SetActive(false);
        }
    }
}
