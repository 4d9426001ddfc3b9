/*
 * Rebuilds the more-games list each time the window is enabled, from the games
 * PromotionManager.GetMoreGameIconListWithOutSelf returns. Awake finds the close button and the
 * row template and hides the template. OnEnable destroys the previous rows and clones the template
 * once per game, so the list matches PromotionManager's data at that moment.
 */
using System.Collections.Generic;
using TelneDor.Services.Promotion;
using UnityEngine;
using UnityEngine.UI;

// The more-games window: a row per other game of the promotion list; a row's click opens its page.
public class MoreGamePlane : UIBaseWindow
{
    /// <summary>
    /// Set in Awake, cleared in OnDestroy.
    /// </summary>
    public static MoreGamePlane Insatance;

    private Button _closeBtn;
    private GameObject _itemTemplate;
    private List<GameObject> _items = new List<GameObject>();

    void Awake()
    {
        Insatance = this;
        _closeBtn = GameUtility.FindDeepChild<Button>(gameObject, "Button_Close");
        _itemTemplate = GameUtility.FindDeepChild(gameObject, "Item_MoreGame").gameObject;
        _itemTemplate.SetActive(false);
        EventTriggerListener.OnClickAddListener(_closeBtn, OnClickCloseBtn);
    }

    void OnEnable()
    {
        foreach (GameObject item in _items)
        {
            Destroy(item);
        }
        _items.Clear();
        foreach (AdsMessageItem ads in PromotionManager.Instance.GetMoreGameIconListWithOutSelf())
        {
            GameObject item = Instantiate(_itemTemplate);
            // false keeps the clone's local layout values as the template has them under the same
            // parent.
            item.transform.SetParent(_itemTemplate.transform.parent, false);
            item.SetActive(true);
            item.GetComponent<Image>().sprite = PromotionManager.ChangeTextureToSprite(ads.iconTexture);
            item.GetComponentInChildren<Text>().text = ads.name;
            // Copied now, so the click opens the url the item had when its row was built.
            string url = ads.url;
            EventTriggerListener.OnClickAddListener(item.GetComponent<Button>(), () => Application.OpenURL(url));
            _items.Add(item);
        }
    }

    // The same as UIGameController.PopMoreGame.
    void OnClickCloseBtn()
    {
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        Insatance = null;
    }
}
