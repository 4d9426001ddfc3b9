/*
 * Blinks the attached UI Image between opaque and translucent white every half second while the
 * object is enabled; each enable restarts the cycle at tick 0, and disabling cancels it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArrowColor : MonoBehaviour
{
    public bool isToUnOpaque;
    private Image _changeColorImg;
    private int _changeTimes;
    private void Awake()
    {
        _changeColorImg = gameObject.GetComponent<Image>();
    }

    void OnEnable()
    {
        _changeTimes = 0;
        InvokeRepeating("ChangeImageIsOpaque", 0.5f, 0.5f);
    }

    void OnDisable()
    {
        CancelInvoke();
    }

    void ChangeImageIsOpaque()
    {
        // With isToUnOpaque set, even ticks (the first is 0) are translucent; otherwise odd ticks
        // are, and translucent alpha is 1 - 150/255 = 105/255.
        bool isUnOpaque = isToUnOpaque? _changeTimes % 2 == 0 : _changeTimes % 2 == 1;
        _changeColorImg.color = !isUnOpaque ? Color.white : Color.white + new Color(1,1,1,-150.0f/255.0f);
        _changeTimes++;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
