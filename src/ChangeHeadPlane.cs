/*
 * Runs the head-icon picker: it pools one HeadIconItem per head sprite under a grid, marks the
 * player's stored icon, tracks a pending choice as items report clicks through the static
 * instance, and on close saves to the cloud only if the choice changed, then shows the profile
 * info view again. UpdateHeadImageContainer must run whenever the panel opens, since it reloads
 * the index that OnClickClose compares against.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChangeHeadPlane : MonoBehaviour
{
    public static ChangeHeadPlane instacne;
    private Button _backBtn;
    private GridLayoutGroup _headImageContainer;
    public HeadIconItem _headIconItemPrefab;
    private List<HeadIconItem> _headIconItemList = new List<HeadIconItem>();
    private List<Sprite> _headSpriteList = new List<Sprite>();
    /// <summary>
    /// -1 means nothing has been loaded yet; InitInfo sets both indices to the stored value.
    /// </summary>
    private int _currentHeadIndex = -1;
    private int _targetHeadIndex = -1;
    private void Awake()
    {
        instacne = this;
        _backBtn = GameUtility.FindDeepChild<Button>(gameObject, "Button_Back");
        _headImageContainer = GameUtility.FindDeepChild<GridLayoutGroup>(gameObject, "GridLayoutGroup_HeadImageContainer");
        _headSpriteList = ResourceManager.GetInstance().GetHeadSprites();
        EventTriggerListener.OnClickAddListener(_backBtn, OnClickClose);
    }

    private void InitInfo()
    {
        _currentHeadIndex = PlayFabManager.instance.GetHeadIconIndex();
        _targetHeadIndex = _currentHeadIndex;
    }

    /// <summary>
    /// Records the choice without saving and refreshes every pooled item, so only the item whose
    /// index matches shows its marker.
    /// </summary>
    public void OnChooseHeadSprite(int targetIndex)
    {
        _targetHeadIndex = targetIndex;
        foreach (HeadIconItem headIconItem in _headIconItemList)
        {
            headIconItem.SetChooseImgState(_targetHeadIndex);
        }
    }

    private void OnClickClose()
    {
        if(_targetHeadIndex != _currentHeadIndex)
        {
            PlayFabManager.instance.ChangeHeadIconIndex(_targetHeadIndex);
            GamePlayData.SaveCloudData();
        }
        SelfProfile.instance.ShowSelfInfoPlane();
        gameObject.SetActive(false);
    }

    public void UpdateHeadImageContainer()
    {
        InitInfo();
        CreateHeadIconSprite();
        // List slot 0 gets index 1, so the indices compared with the stored head index are
        // one-based; e.g. the third sprite is head 3.
        int indexNum = 1;
        foreach (Sprite headSprite in _headSpriteList)
        {
            _headIconItemList[indexNum - 1].gameObject.SetActive(true);
            _headIconItemList[indexNum - 1].Init(indexNum, headSprite, _currentHeadIndex);
            indexNum++;
        }
    }
    private void CreateHeadIconSprite()
    {
        if (_headIconItemPrefab == null)
            return;
        int targetNum = _headSpriteList.Count;
        int curNum = _headIconItemList.Count;
        // The pool only grows: with 5 sprites and 3 items, 2 are created; with more items than
        // sprites, none are.
        int needToCreateNum = targetNum - curNum;
        for (int i = 0; i < needToCreateNum; i++)
        {
            HeadIconItem curHeadSpriteItem = GameObject.Instantiate<HeadIconItem>(_headIconItemPrefab);
            // SetParent keeps the world transform by default, so the local scale, position and
            // rotation are reset to identity before the grid lays the item out.
            curHeadSpriteItem.transform.SetParent(_headImageContainer.transform);
            curHeadSpriteItem.transform.localScale = Vector3.one;
            curHeadSpriteItem.transform.localPosition = Vector3.zero;
            curHeadSpriteItem.transform.localEulerAngles = Vector3.zero;
            _headIconItemList.Add(curHeadSpriteItem);
        }
    }
}
