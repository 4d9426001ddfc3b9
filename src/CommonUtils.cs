/*
 * Sets the text of the Text that GameUtility.FindDeepChild finds by childName under parent.
 */
using UnityEngine;
using UnityEngine.UI;

// Small UI helpers.
public class CommonUtils
{
    public static void SetChildText(Transform parent, string childName, string text)
    {
        GameUtility.FindDeepChild<Text>(parent.gameObject, childName).text = text;
    }
}
