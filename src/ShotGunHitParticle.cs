/*
 * On each enable, clones the first child bulletNum times under this object. Each clone gets a
 * random offset within plus or minus offsetMaxPosition on X and Y and a random scale from 1 to
 * 1.5. The clones are kept in a list so they can be destroyed on the next enable.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ShotGunHitParticle : MonoBehaviour
{
    private Transform _targetCreateObj;
    public float offsetMaxPositionX = 0.4f;
    public float offsetMaxPositionY = 0.4f;

    public int bulletNum = 5;//发射子弹数量

    private List<Transform> _bulletHitParticleList = new List<Transform>();

    private void Awake()
    {

    }

    private void OnEnable()
    {
        // The template stays at child index 0, because setting each clone's parent adds it after
        // the existing children.
        _targetCreateObj = transform.GetChild(0).transform;
        foreach (Transform oldObj in _bulletHitParticleList)
            Destroy(oldObj.gameObject);
        _bulletHitParticleList.Clear();

        for (int i = 0; i < bulletNum; i++)
        {
            float offsetX = Random.Range(-offsetMaxPositionX, offsetMaxPositionX);
            float offsetY = Random.Range(-offsetMaxPositionY, offsetMaxPositionY);
            float scaleValue = Random.Range(1.0f, 1.5f);

            // The copies of the last enable were removed above, so a reused object keeps bulletNum
            // marks.
            var bulletObj = Instantiate<Transform>(_targetCreateObj);
            bulletObj.transform.parent = this.transform;
            // SetActive(true) makes each clone show even if the template child is inactive.
            bulletObj.gameObject.SetActive(true);
            bulletObj.transform.localScale = Vector3.one * scaleValue;
            bulletObj.transform.localEulerAngles = Vector3.zero;
            bulletObj.transform.localPosition = new Vector3(offsetX, offsetY, 0);

            _bulletHitParticleList.Add(bulletObj);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
