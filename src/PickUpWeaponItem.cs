/*
 * Pooled weapon pickup. When an object tagged Player enters its trigger, it plays the pickup sound
 * and raises ON_PICK_UP_WEAPON_ITEM with itself, its weapon name and its index; GameManager
 * handles that event. Each enable also starts a 3 to 5 second timer that returns the pickup to the
 * pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PickUpWeaponItem : MonoBehaviour
{
  public string weaponName = string.Empty;
  public int weaponIndex;

  public AudioSource audioSource;
  public AudioClip pickUpClip;

  void OnTriggerEnter(Collider col)
  {
    if (col.gameObject.tag == "Player")
    {
      if (audioSource && pickUpClip)
      {
        audioSource.PlayOneShot(pickUpClip);
      }
      //拾起道具后回收到对象池
      EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent<GameObject, string, int>("ON_PICK_UP_WEAPON_ITEM", this.gameObject, weaponName, weaponIndex);
    }
  }

  void OnEnable()
  {
    StartCoroutine(DelayTimeCallBack(Random.Range(3f, 5f), () =>
    {
      if (GameManager.Instance && (this.gameObject != null))
      {
        GameManager.Instance.SpawnPool_DesSPawn(transform);
      }
    }
    ));
  }

  IEnumerator DelayTimeCallBack(float time, System.Action callBack)
  {
    yield return new WaitForSeconds(time);
    callBack();
  }
}
