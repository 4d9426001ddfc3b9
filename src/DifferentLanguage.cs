/*
 * Fills the Text on the same GameObject with one of four inspector strings, chosen by
 * LoadingOnces' current game language when Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class DifferentLanguage : MonoBehaviour
{
    public string chinese;
    public string chinese_tra;
    public string japanese;

    public string english;
    private Text selfTxt;
    // Start is called before the first frame update
    void Start()
    {
        SetLanguageText();
    }

    /// <summary>
    /// Runs only from Start, so changing the language later does not update text that is already
    /// shown. Languages without a field of their own fall back to the English string.
    /// </summary>
    private void SetLanguageText()
    {
        selfTxt = this.gameObject.GetComponent<Text>();
        switch (LoadingOnces.Instance.currentGameLanguage)
        {
            case GameLanguage.English:
                {
                    selfTxt.text = english;
                }
                break;
            case GameLanguage.ChineseSimplified:
                {
                    selfTxt.text = chinese;
                }
                break;

            case GameLanguage.ChineseTraditional:
                {
                    selfTxt.text = chinese_tra;
                }
                break;
            case GameLanguage.Japanese:
                {
                    selfTxt.text = japanese;
                }
                break;
            default:
                {
                    selfTxt.text = english;
                }
                break;
        }
    }
    // Update is called once per frame
    void Update()
    {

    }
}
