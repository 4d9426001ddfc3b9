/*
 * Repeatedly spawns a translucent copy of the first child Image, grows it to targetScale while
 * fading it out over time seconds, and hands it to DestroyObj. Each copy schedules the next one
 * invokeTime seconds later, so pulses keep coming while the object exists.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DoScaleAnimation : MonoBehaviour
{

    private Image createImg;
    public float time = 1.5f;
    public float alphaNum = 0.5f;
    public float targetScale = 1.2f;
    public float invokeTime = 1f;

    public Ease targetEase = Ease.Linear;

    void Awake(){
        createImg = transform.GetChild(0).GetComponent<Image>();
        Invoke("CreateAnimation",invokeTime);
    }

    private void CreateAnimation(){
      Image targetImg = Instantiate<Image>(createImg);
      targetImg.enabled = true;
      targetImg.transform.parent = createImg.transform.parent;
      targetImg.transform.localPosition  = Vector3.zero;
      targetImg.transform.localScale  = Vector3.one;
      targetImg.transform.localEulerAngles = Vector3.zero;

      // The white tint keeps the sprite's own colours, and alpha starts at alphaNum before DOFade
      // takes it to zero.
      targetImg.color = new Color(1f,1f,1f,alphaNum);

      targetImg.transform.DOScale(Vector3.one * targetScale,time).SetEase(targetEase);
      targetImg.DOFade(0f,time).SetEase(Ease.Linear);

      DestroyObj destroyObj = targetImg.gameObject.AddComponent<DestroyObj>();
      destroyObj.DestroySelfObj(time);

      Invoke("CreateAnimation",invokeTime);
    }

}
