/*
 * Exposes the most recently woken instance through GetInstance and shows or hides the more-games
 * panel.
 */
using TelneDor.Services.Promotion;
using UnityEngine;

public class UIGameController : MonoBehaviour
{
  private static UIGameController instance;

  public static UIGameController GetInstance()
  {
    return instance;
  }

  private void Awake()
  {
    instance = this;
  }

  /// <summary>
  /// 推荐更多
  /// </summary>
  public void PushMoreGame()
  {
    // An existing panel is reactivated and moved to the front. Otherwise the window manager
    // supplies one, which is parented here, reset, brought to the front and stretched over this
    // object by zeroing its RectTransform offsets.
    if (MoreGamePlane.Insatance != null)
    {
      MoreGamePlane.Insatance.gameObject.SetActive(true);
      MoreGamePlane.Insatance.transform.SetAsLastSibling();
    }
    else
    {
      UIBaseWindow window = UIWindowManager.GetInstance().GetWindow(UIType.MoreGame);
      window.transform.SetParent(this.transform);

      window.transform.localScale = Vector3.one;
      window.transform.localPosition = Vector3.zero;
      window.transform.SetAsLastSibling();
      window.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
      window.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
    }
  }

  public void PopMoreGame()
  {
    if (MoreGamePlane.Insatance != null)
    {
      MoreGamePlane.Insatance.gameObject.SetActive(false);
    }
  }

  // Update is called once per frame
  void Update()
  {

  }
}
