/*
 * Displays one cross-promotion icon taken from PromotionManager and opens its url when tapped. The
 * icon, button, tween and optional Image_Ads child start disabled in Awake and are switched on
 * only once an item is available. Each shown item arms a five-second timer in Update that asks for
 * the next item, so the icon rotates through the list. If no item comes back, rotation stops until
 * the manager fires the icon-download event for this object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


namespace TelneDor.Services.Promotion
{
    public class AdsPromotionIcon : MonoBehaviour
    {

        private Image _iconImage;

        private Image _image_Ads;

        private Button _iconBtn;

        private float _updateSpakeTime = 5f;
        /// <summary>
        /// Never read as set here: the timer flag stays false until ChangeSprite writes Time.time
        /// plus _updateSpakeTime.
        /// </summary>
        private float _nextUpdateTime = 2f;

        AdsMessageItem _adsMessageItem;

        private bool _isStartTiming;

        DOTweenAnimation _tween;

        private void Awake()
        {
            if (GetComponent<Image>() != null)
                _iconImage = gameObject.GetComponent<Image>();
            _iconBtn = gameObject.GetComponent<Button>();
            _tween = gameObject.GetComponent<DOTweenAnimation>();
            if (transform.Find("Image_Ads") != null)
            {
                _image_Ads = transform.Find("Image_Ads").GetComponent<Image>();
                _image_Ads.enabled = false;
            }
            _tween.enabled = false;
            _iconBtn.enabled = false;
            if (_iconImage != null)
            {
                _iconImage.enabled = false;
            }
            _iconBtn.onClick.AddListener(OnClickIconBtn);
        }


        void OnClickIconBtn()
        {
            if (_adsMessageItem != null)
            {
                Application.OpenURL(_adsMessageItem.url);
            }
        }


        private void OnEnable()
        {
            // Registration is keyed by this GameObject, and the immediate lookup covers icons that
            // finished downloading before the object was enabled.
            PromotionManager.Instance.RegisterAdsIconLoadSuccessfulEvent(gameObject, OnIconDownLoad);
            UpdateShowMessage();
            
        }
        private void OnDisable()
        {
            PromotionManager.Instance.UnRegisterAdsIconLoadSuccessfulEvent(gameObject);
        }

        void OnIconDownLoad()
        {
            // Reacts only while nothing is shown, so later downloads don't cut into a running
            // rotation.
            if(_adsMessageItem ==null)
                UpdateShowMessage();
        }

        void UpdateShowMessage()
        {
            // Each call advances the manager's round-robin index. A null result also clears the
            // item, so taps do nothing until a new one arrives.
            _adsMessageItem = PromotionManager.Instance.GetIconAdsMessageItem();
            if (_adsMessageItem != null)
            {
                ChangeSprite();
            }
        }
        private void ChangeSprite()
        {
            if (_iconImage != null)
            {
                _iconImage.enabled = true;
                _iconImage.sprite = PromotionManager.ChangeTextureToSprite(_adsMessageItem.iconTexture);
            }
            else if (GetComponent<UICircle>() != null)
            {
                GetComponent<UICircle>().sprite = PromotionManager.ChangeTextureToSprite(_adsMessageItem.iconTexture);
            }

            if(_image_Ads != null)
                _image_Ads.enabled = true;
            _iconBtn.enabled = true;
            _nextUpdateTime = Time.time + _updateSpakeTime;
            _isStartTiming = true;
            _tween.enabled = true;
            transform.localScale = Vector3.one * 0.3f;
            _tween.DORestart(false);
            StartCoroutine(DelayTimeCallBack(0.1f, () =>
            {
                if (BlingGif.instance != null)
                {
                    BlingGif.instance.BlingBling(true);
                }
            }));
        }

        void Update()
        {
            if (_isStartTiming&& Time.time > _nextUpdateTime)
            {
                // Clearing the flag first gives one refresh per period; ChangeSprite re-arms it
                // only when a new item was found.
                _isStartTiming = false;
                UpdateShowMessage();
            }
        }

        IEnumerator DelayTimeCallBack(float time,System.Action callBack) {
            yield return new WaitForSeconds(time);
            callBack();
        }


    }
}
