/*
 * Shows the player's coin count in a text child and animates it whenever money changes. Start
 * shows the stored amount. While the component is enabled, each ON_MONEYNUM_CHANGED event restarts
 * a count that runs frame by frame from the event's old amount to the stored one. The add button
 * opens the shop through MapChoosePlane when that screen exists.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AssetCoin : MonoBehaviour, EventListener
{
    private Text _coinNumTxt;
    private Button _addCoinBtn;
    private int addTo;
    int currentDisplay = 0;
    /// <summary>
    /// Divisor for the step size, so a change is spread over about this many frames.
    /// </summary>
    int addPerTime = 50;

    // Use this for initialization
    void Awake()
    {
        _coinNumTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text_Num");
        _addCoinBtn = GameUtility.FindDeepChild<Button>(gameObject, "Button_Add");
        EventTriggerListener.OnClickAddListener(_addCoinBtn, OnClickAddCoinBtn);
    }

    void Start()
    {
      
        currentDisplay = ArchiveData.GetInstance().GetPlayerMoney();
        if (_coinNumTxt)
        {         
            _coinNumTxt.text = currentDisplay.ToString();
        }
    }

    private void OnClickAddCoinBtn()
    {

        if (MapChoosePlane.Instance != null)
        {
            MapChoosePlane.Instance.OnClickShopBtn();
        }
    }

    public void OnEnable()
    {
        RegisterEvent();
    }

    public void OnDisable()
    {
        UnRegisterEvent();
    }

    public void RegisterEvent()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener<int>("ON_MONEYNUM_CHANGED", OnMoneyChanged);
    }

    public void UnRegisterEvent()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener<int>("ON_MONEYNUM_CHANGED", OnMoneyChanged);
    }


    private void OnMoneyChanged(int  oldMoney)
    {

        addTo = ArchiveData.GetInstance().GetPlayerMoney();
        currentDisplay = oldMoney;
        // Stopping the running count first means only one coroutine writes the text at a time. The
        // new count starts from the event's old amount.
        StopAllCoroutines();
        StartCoroutine(DynamicDisplayMoeny(addTo, currentDisplay, addPerTime));      
    }


    IEnumerator DynamicDisplayMoeny(int to, int from = 0, int time = 50)
    {
        if(_coinNumTxt != null)
        {
            int distance = to - from;
            // For example, going from 100 to 230 gives 130/50 = 2.6, which rounds up to steps of
            // 3. Going from 230 to 100 gives -2.6, which rounds up to -2, so decreases take
            // slightly smaller steps. A drop of 30 rounds to 0 and becomes -1 below.
            int offset = Mathf.CeilToInt((float)distance / time);
            if (offset == 0 && distance != 0)
            {
                offset = distance > 0 ? 1 : -1;
            }
            while (from != to)
            {
                // When less than one step remains, the value snaps to the target so the loop ends
                // exactly on it.
                if (Mathf.Abs(to - from) >= Mathf.Abs(offset))
                {
                    from += offset;
                }
                else
                {
                    from = to;
                }
                _coinNumTxt.text =from.ToString();
                yield return null;
            }
        }

        currentDisplay = to;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
