/*
 * Holds one registration for PromotionManager's texture rotation: the owning GameObject, its
 * callback, the current interval, the time of the last accepted update and the context index last
 * given to it. PromotionManager's Update compares TimeToUpdate, which is the last update time plus
 * the interval, with real time.
 */
using System;
using UnityEngine;

namespace TelneDor.Services.Promotion
{
    public class PromotionObserve
    {
        private GameObject _registeredObject;

        private PromotionManager.PromotionDelegate _callBack;

        private float _interval;

        private float _lastUpdateTime;

        private int _index;

        public PromotionObserve(GameObject go, PromotionManager.PromotionDelegate callBack, int interval)
        {
            _registeredObject = go;

            _callBack = callBack;

            _interval = interval;

            // Starting the clock here delays the first delivery by the interval. Registered at 4.0
            // with interval 1, the observer becomes due once real time passes 5.0.
            _lastUpdateTime = Time.realtimeSinceStartup;
        }

        public GameObject RegisteredObject
        {
            get
            {
                return _registeredObject;
            }
        }

        public PromotionManager.PromotionDelegate CallBack
        {
            get
            {
                return _callBack;
            }
        }

        public float Interval
        {
            get
            {
                return _interval;
            }
            set
            {
                _interval = value;
            }
        }

        public int Index
        {
            get
            {
                return _index;
            }
            set
            {
                _index = value;
            }
        }

        public float LastUpdateTime
        {
            get
            {
                return _lastUpdateTime;
            }
            set
            {
                _lastUpdateTime = value;
            }
        }

        public float TimeToUpdate
        {
            get
            {
                return _lastUpdateTime + _interval;
            }
        }

    }
}
