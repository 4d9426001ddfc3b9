/*
 * Runs the splash stage. Awake creates the LoadingOnces object from a Resources prefab when none
 * exists. LoadScene waits two seconds, stores bottomGrid's size in LoadingOnces as the screen
 * size, then loads the start scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///  加载阶段：
/// 加载效果展示后  过2秒跳转到下一场景
/// </summary>
public class Splash : MonoBehaviour
{
    public static Splash instance;


    public RectTransform bottomGrid;

    private void Awake()
    {
        if (!LoadingOnces.Instance)
        {
            GameObject loadOne = Instantiate(Resources.Load("LoadingOnce/LoadingOnce")) as GameObject;
            loadOne.name = "LoadingOnces";
        }
        instance = this;
    }

    /// <summary>
    /// 切换到开始场景
    /// </summary>
    public void LoadScene()
    {

        // The coroutine is started by name, so StopCoroutine with the same string can cancel it
        // during the wait.
        StartCoroutine("LoadingStartScene");
    }



    /// <summary>
    /// 跳转到开始场景
    /// </summary>
    /// <returns></returns>
    private IEnumerator LoadingStartScene()
    {
        yield return new WaitForSeconds(2f);

        // Both sizes come from bottomGrid's rect as measured after the wait, not from Screen.
        LoadingOnces.Instance.screenWidth = bottomGrid.GetComponent<RectTransform>().rect.width;
        LoadingOnces.Instance.screenHeight = bottomGrid.GetComponent<RectTransform>().rect.height;
        LoadingScenesManager.GetInstance.LoadStartScene();
    }



    // Update is called once per frame
    void Update()
    {

    }
}
