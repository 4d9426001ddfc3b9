/*
 * Loading window that starts an async scene load and slides a slider image along the bar as
 * progress rises. It holds scene activation until the bar is shown full. The ad banner is shown
 * while the window is enabled and hidden when it is disabled.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingGame : UIBaseWindow
{
    private Button continueBtn;
    private Image loadingImg;
    private Image _image_SliderContent;

    private AsyncOperation async;

    private float _bulletPositionY;

    [SerializeField]
    private float _bulletWidth = 666;

    void Awake()
    {
        continueBtn = GameUtility.FindDeepChild<Button>(this.gameObject, "Button_Continue");
        _image_SliderContent = GameUtility.FindDeepChild<Image>(gameObject, "Image_SliderContent");
    }

    void Update()
    {
    }

    void OnEnable()
    {
        AdIronSourcesManager.instance.ShowBanner();
    }

    void OnDisable()
    {
        AdIronSourcesManager.instance.HideBanner();
    }

    public IEnumerator LoadScene(string sceneName)
    {
        async = SceneManager.LoadSceneAsync(sceneName);
        _bulletPositionY = _image_SliderContent.rectTransform.localPosition.y;
        // The travel distance comes from the slider image's width and replaces the serialized
        // value.
        _bulletWidth = _image_SliderContent.rectTransform.sizeDelta.x;

        SetBulletPosition(0);

        async.allowSceneActivation = false;
        // With allowSceneActivation false, Unity stops progress at 0.9, so the loop exits there
        // rather than at 1.
        while (async.progress < 0.9f)
        {
            SetBulletPosition(async.progress);
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForEndOfFrame();

        SetBulletPosition(1);

        yield return new WaitForSeconds(0.1f);
        async.allowSceneActivation = true;
    }

    private void SetBulletPosition(float asyncValue)
    {
        _image_SliderContent.rectTransform.anchoredPosition3D = new Vector3(_bulletWidth * asyncValue, _bulletPositionY, 0);
    }
}
