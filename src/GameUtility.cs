/*
 * MonoBehaviour helper whose scene instance stores itself in a static field in Awake and clears it
 * in OnDestroy, so GetInstance returns null before Awake and after destruction. It runs delayed
 * callbacks as coroutines on that object. Static helpers search and clear child transforms,
 * convert times and textures, and format seconds; instance helpers spawn tip popups and save a
 * screenshot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;

public class GameUtility : MonoBehaviour
{
    private static GameUtility ist;
    public GameUtility()
    {

    }

    public static GameUtility GetInstance()
    {
        return ist;
    }

    void Awake()
    {
        Init();
    }

    public void Init()
    {
        ist = this;
    }

    void OnDestroy()
    {
        ist = null;
    }

    public Coroutine DelayTime(float time, System.Action callBack, bool isInGame = false)
    {
        // Returns the Coroutine so a caller can stop this one delay with StopCoroutine.
        return StartCoroutine(DelayTimeCoroutine(time, callBack, isInGame));
    }

    public void DelayTime<T>(float time, System.Action<T> callBack, T arg1)
    {
        StartCoroutine(DelayTimeCoroutine<T>(time, callBack, arg1));
    }

    /// <summary>
    /// DelayTime starts its coroutines by IEnumerator, which StopCoroutine by name does not reach,
    /// so every coroutine of this helper is stopped.
    /// </summary>
    public void stopAllDelayTime()
    {
        // Also stops DelayTimeChangeSkin delays and any other coroutine started on this component.
        StopAllCoroutines();
    }

    public void DelayTimeChangeSkin(float time, System.Action callBack)
    {
        StartCoroutine(DelayTimechangeSkinCoroutine(time, callBack));
    }

    IEnumerator DelayTimechangeSkinCoroutine(float time, System.Action callBack)
    {
        yield return new WaitForSeconds(time);
        if (callBack != null)
        {
            callBack();
        }
    }

    IEnumerator DelayTimeCoroutine(float time, System.Action callBack, bool isInGame)
    {
        yield return new WaitForSeconds(time);
        if (callBack != null)
        {
            // With isInGame true, the callback is dropped if GameManager.Instance is null when the
            // delay ends; with isInGame false it always runs.
            if ((GameManager.Instance != null && isInGame) || !isInGame)
            {
                callBack();
            }
        }
    }

    IEnumerator DelayTimeCoroutine<T>(float time, System.Action<T> callBack, T arg1)
    {
        yield return new WaitForSeconds(time);
        if (callBack != null)
        {
            callBack(arg1);
        }
    }

    /// <summary>
    /// Checks direct children first (Transform.Find also accepts a slash-separated path), then
    /// searches each child's subtree depth-first. Returns the first match in child order, or null
    /// if nothing matches.
    /// </summary>
    public static Transform FindDeepChild(GameObject target_parent, string childName)
    {
        Transform result = null;
        result = target_parent.transform.Find(childName);

        if (result == null)
        {
            foreach (Transform tf in target_parent.transform)
            {
                result = FindDeepChild(tf.gameObject, childName);
                if (result != null)
                {
                    return result;
                }
            }
        }
        return result;
    }

    public static T FindDeepChild<T>(GameObject target_parent, string childName) where T : Component
    {
        Transform go = FindDeepChild(target_parent, childName);
        if (go != null)
        {
            return go.GetComponent<T>();
        }
        return null;
    }

    public static void DeleteAll(Transform tf)
    {
        // Children are gathered before anything is destroyed. Destroy is deferred to the end of
        // the frame, so until then the objects stay under tf and childCount does not change.
        List<GameObject> tfChildGameObjectList = new List<GameObject>();

        for (int i = 0; i < tf.childCount; i++)
        {
            tfChildGameObjectList.Add(tf.GetChild(i).gameObject);
        }

        foreach (GameObject uiDestroyObject in tfChildGameObjectList)
        {
            UnityEngine.Object.Destroy(uiDestroyObject);
        }
    }

    public void CreateDoMoveTips(string content)
    {
        GameObject tipsGo = GameObject.Instantiate<GameObject>(ResourceManager.GetInstance().GetTips());
        tipsGo.GetComponent<Tips>().ShowTips(content, 2f);
    }

    /// <summary>
    /// Returns the seconds between time and the Unix epoch taken in local time, truncated to int; a
    /// time exactly one day after that local epoch gives 86400.
    /// </summary>
    public static int ConvertDateTimeInt(DateTime time)
    {
        DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)); // 当地时区
        int timeStamp = (int)(time - startTime).TotalSeconds; // 相差秒数
        return timeStamp;
    }

    public static long ConvertDateTimeInt_MillSeconds(DateTime time)
    {
        DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)); // 当地时区
        long timeStamp = (long)(time - startTime).TotalMilliseconds; // 相差毫秒数
        return timeStamp;
    }

    /// <summary>
    /// Formats as mm:ss with two-digit padding: 125 gives "02:05" and 59 gives "00:59". Minutes are
    /// not capped, so 6000 gives "100:00".
    /// </summary>
    public static string SecondToMinute(int time)
    {
        int fen = 0;
        int miao = time;

        if (miao >= 60)
        {
            fen = miao / 60;
            miao = miao % 60;
        }
        return (fen >= 10 ? fen.ToString() : "0" + fen.ToString()) + ":" + (miao >= 10 ? miao.ToString() : "0" + miao.ToString());
    }

    public static Sprite TextureToSprite(Texture texture)
    {
        // The cast throws unless texture is a Texture2D. The sprite covers the whole texture, with
        // its pivot at the bottom-left corner (Vector2.zero).
        Sprite sprite = Sprite.Create((Texture2D)texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
        return sprite;
    }

    /// <summary>
    /// ReadPixels copies from the currently active render target, so the finished frame is captured
    /// only when this is called after rendering, for example after WaitForEndOfFrame. Each call
    /// overwrites Screenshot.png under Application.dataPath.
    /// </summary>
    public Texture2D CaptureScreenshot2(Rect rect)
    {
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        //从特定的屏幕区域读取像素
        screenShot.ReadPixels(rect, 0, 0);
        //实际将像素应用到Texture2D上
        screenShot.Apply();

        // 将图片信息编码为字节信息
        byte[] bytes = screenShot.EncodeToPNG();
        // 保存
        string filename = Application.dataPath + "/Screenshot.png";
        System.IO.File.WriteAllBytes(filename, bytes);
        Debug.Log(string.Format("截屏了一张图片: {0}", filename));

        return screenShot;
    }
}
