/*
 * A map-selection button named after its GameObject. A click broadcasts OnSelectedMapChanged with
 * that name. Every enabled button receives the event, highlights itself only if the name matches,
 * and then rechecks its lock state. The matching button then raises OnChooseMap with its name,
 * mapIndex and lock flag. An OnUnlockMapByMoney event reruns the same check, so the selected map
 * reports its new lock state.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapChooseBtn : MonoBehaviour
{
    bool _isLocked;

    public Image lockedImg;
    Image _mapNameImg;
    Image _selectedImg;
    Button _mapbtn;
    /// <summary>
    /// This reads the object name live, while _mapName is cached once in Awake.
    /// </summary>
    public string Mapname
    {
        get
        {
            return this.gameObject.name;
        }
    }
    bool _isSelected;
    string _mapName;
    public int mapIndex = 1;//1：初始地图 2：解锁地图
    void Awake()
    {
        _mapNameImg = GameUtility.FindDeepChild<Image>(this.gameObject, "MapName");
        _selectedImg = GameUtility.FindDeepChild<Image>(this.gameObject, "Image_Selected");
        _mapbtn = this.gameObject.GetComponent<Button>();
        EventTriggerListener.OnClickAddListener(_mapbtn, OnClickMapBtn,true);

        _mapName = this.gameObject.name;
        _mapNameImg.gameObject.SetActive(false);

        Debug.Log("FENSAZA ==== this is MapChooseBtn ");
    }
    void OnClickMapBtn()
    {
        // The click does not change this button's visuals directly; the highlight updates when
        // this button's own listener receives the broadcast.
        EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent<string>(EventStringEnum.OnSelectedMapChanged, _mapName);
    }
    void OnSelectedMapChanged(string mapName)
    {
        // The name comparison is exact. Every non-matching button gets false and hides its
        // highlight.
        _isSelected = _mapName == mapName;
        _selectedImg.gameObject.SetActive(_isSelected);
        CheckIsLocked();
    }
    void OnEnable()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener(EventStringEnum.OnUnlockMapByMoney, CheckIsLocked);
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener<string>(EventStringEnum.OnSelectedMapChanged, OnSelectedMapChanged);

    }
    void OnDisable()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener(EventStringEnum.OnUnlockMapByMoney, CheckIsLocked);
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener<string>(EventStringEnum.OnSelectedMapChanged, OnSelectedMapChanged);
    }
    /// <summary>
    /// Runs after each selection change and on OnUnlockMapByMoney, rereading the lock state of
    /// mapIndex from GameConst.
    /// </summary>
    void CheckIsLocked()
    {
        _isLocked = GameConst.GetInstance().CheckIsLocked(mapIndex);
        _mapNameImg.gameObject.SetActive(!_isLocked);
        _mapNameImg.gameObject.SetActive(false);
        // lockedImg is an inspector reference and may be unset, so it is null-checked.
        if(lockedImg != null)
        {
            lockedImg.gameObject.SetActive(_isLocked);
        }
        
        // Only the button whose name matched the last selection reports, so other buttons stay
        // silent even though they all run this check.
        if (_isSelected)
        {
            EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent<string, int, bool>(EventStringEnum.OnChooseMap, _mapName, mapIndex, _isLocked);
        }
    }
    void Update()
    {

    }
}
