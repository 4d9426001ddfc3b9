using UnityEngine;
using UnityEngine.UI;

// The floating notice: its text drifts up and the notice removes itself after the given seconds
// (unscaled time, so it also ends while the game is paused).
public class Tips : MonoBehaviour
{
    private Text _contentTxt;
    private float _showTime;
    private float _timer;

    public void ShowTips(string content, float time)
    {
        _contentTxt = GetComponentInChildren<Text>();
        _contentTxt.text = content;
        _showTime = time;
        _timer = 0;
    }

    void Update()
    {
        if (_contentTxt == null)
        {
            return;
        }
        _timer += Time.unscaledDeltaTime;
        _contentTxt.rectTransform.anchoredPosition += new Vector2(0, 100f * Time.unscaledDeltaTime / _showTime);
        if (_timer >= _showTime)
        {
            Destroy(gameObject);
        }
    }
}
