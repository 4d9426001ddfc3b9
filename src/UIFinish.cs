using UnityEngine;
using UnityEngine.UI;

// The level's finish panel: the round's result, the time it took and the coins it pays.
public class UIFinish : MonoBehaviour
{
    public Text resultTxt;
    public Text timeTxt;
    public Text rewardTxt;
    public GameObject doubleRewardBtn;
    public bool isDoubleReward;

    public void SetGameEndValue(bool success, int usedTime)
    {
        resultTxt.text = success ? "Success" : "Failed";
        timeTxt.text = GameUtility.SecondToMinute(usedTime);
    }

    public void SetReward(int reward)
    {
        rewardTxt.text = reward.ToString();
        // A reward already doubled by a video cannot be doubled again.
        doubleRewardBtn.SetActive(!isDoubleReward);
    }
}
