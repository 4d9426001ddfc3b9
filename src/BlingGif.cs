/*
 * Plays a looping sprite animation on this object's Image while promotion ads are flagged on.
 * Awake takes the frames from ResourceManager and hides the image. While the component is enabled,
 * the ON_Promotion_Ads_On event shows or hides the image and starts or stops the cycle, and Update
 * moves to the next frame every 0.1 seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BlingGif : MonoBehaviour, EventListener
{
   
    /// <summary>
    /// Set to whichever instance ran Awake last.
    /// </summary>
    public static BlingGif instance;
    private Image _blingImage;

    [SerializeField]
    private float _waitingTime = 0f;
    private float _eachWaitingTime = 0.1f;
    private List<SpriteRenderer> _gifSpriteList = new List<SpriteRenderer>();
    private bool _isBlingBling;
    private float _nextChangeTime;
    private int _gifIndex;

    private bool _isDisable;

    private void Awake()
    {
        instance = this;
        _blingImage = gameObject.GetComponent<Image>();
       
        _gifSpriteList = ResourceManager.GetInstance().GetBlingBlingSprites();
        _blingImage.enabled = false;
    }

    void OnEnable()
    {
        RegisterEvent();
    }


    void OnDisable()
    {
        _isDisable = true;
        UnRegisterEvent();
    }

    public void BlingBling(bool isLoadOk)
    {
        _blingImage.enabled = isLoadOk;
        _isBlingBling = isLoadOk;
    }
    
    public void RegisterEvent()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener<bool>("ON_Promotion_Ads_On", BlingBling);

    }

    public void UnRegisterEvent()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener<bool>("ON_Promotion_Ads_On", BlingBling);
    }

    void Update()
    {
        if (_isBlingBling)
        {
            // _nextChangeTime starts at 0, so the first frame appears on the first Update after
            // the flag turns on. After the last frame the index wraps back to 0.
            if (_nextChangeTime < Time.time)
            {
                _blingImage.sprite = _gifSpriteList[_gifIndex].sprite;
                _nextChangeTime = Time.time + _eachWaitingTime;

                _gifIndex = _gifIndex + 1;
                if (_gifIndex >= _gifSpriteList.Count)
                {
                    _gifIndex = 0;
                }
            }
        }
        
    }

    IEnumerator DelayTimeCallBack(float time, Action callBack)
    {
        yield return new WaitForSeconds(time);
        callBack();
    }
}
