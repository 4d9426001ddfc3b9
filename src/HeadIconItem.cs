/*
 * One selectable icon in the head picker: Init sets its sprite and index, its choose marker is
 * active only while its index equals the given selection, and a click reports its index to the
 * ChangeHeadPlane instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeadIconItem : MonoBehaviour
{
    private Image _headImg;
    private Image _chooseImg;
    private Button _chooseBtn;
    /// <summary>
    /// Stays -1 until Init assigns a one-based index, so no selection of 1 or more marks an item
    /// before it is initialised.
    /// </summary>
    private int _imageIndex = -1;
    private void Awake()
    {
        _headImg = GameUtility.FindDeepChild<Image>(gameObject, "Image_Head");
        _chooseImg = GameUtility.FindDeepChild<Image>(gameObject, "Image_Choose");
        _chooseBtn = GameUtility.FindDeepChild<Button>(gameObject, "Button_Choose");
        EventTriggerListener.OnClickAddListener(_chooseBtn, OnClickChooseBtn);
    }

    public void Init(int index, Sprite headSprite, int selectedIndex)
    {
        _headImg.sprite = headSprite;
        _imageIndex = index;
        SetChooseImgState(selectedIndex);
    }

    public void SetChooseImgState(int selectedIndex)
    {
        _chooseImg.gameObject.SetActive(_imageIndex == selectedIndex);
    }

    private void OnClickChooseBtn()
    {
        ChangeHeadPlane.instacne.OnChooseHeadSprite(_imageIndex);
    }
    // Update is called once per frame
    void Update()
    {

    }
}
