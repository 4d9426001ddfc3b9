/*
 * Handles pointer events on a UI button. A press resets the press-timing state and asks
 * GameManager to show the in-game weapon choice. Release, drag and per-frame updates do nothing.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;

//在Ui按钮身上添加 
public class BtnPressEvent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler, IBeginDragHandler, IEndDragHandler {
    float pressTime;

    /// <summary>
    /// Starts at DateTime.MaxValue and is set to the current time on each press.
    /// </summary>
    private DateTime _pointDownTime = DateTime.MaxValue;
    private bool _isPointDown;
    private float pressShowTime = 1;
    bool isShowChooseWeaponPlane = false;
    public void OnPointerDown(PointerEventData eventData) {
        pressTime = 0;
        this._pointDownTime = DateTime.Now;
        this._isPointDown = true;
        isShowChooseWeaponPlane = false;
        GameManager.Instance.ShowWeaponChooseInGame(true);
    }

    public void OnPointerUp(PointerEventData eventData) {
    }

    public void OnDrag(PointerEventData eventData) {
    }

    public void OnBeginDrag(PointerEventData eventData) {

    }

    public void OnEndDrag(PointerEventData eventData) {
    }

    void Update() {
    }
}
