/*
 * On each click of the attached Button, dispatches EventId as a LeanTween event unless it is NONE,
 * and plays clickClip if one is set.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonClick : MonoBehaviour
{
    public VPGameEvent EventId;
    public AudioClip clickClip;

    Button btn;

    public void OnEnable()
    {
        btn = GetComponent<Button>();
        if (btn)
        {
            // The listener is added on enable and removed on disable, so re-enabling does not
            // stack handlers.
            btn.onClick.AddListener(OnButtonClick);
        }
    }

    private void OnButtonClick()
    {
        if (EventId != VPGameEvent.NONE)
        {
            LeanTween.dispatchEvent((int)EventId);
        }
        if (clickClip)
        {
            LeanAudio.play(clickClip);
        }
        Debug.Log("button Clicked");        
    }

    public void OnDisable()
    {
        if (btn)
        {
            btn.onClick.RemoveListener(OnButtonClick);
        }
    }
}
