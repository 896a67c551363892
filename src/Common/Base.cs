/*
 * MonoBehaviour base that caches its transform, GameObject, collider and rigidbody behind
 * properties, each with a flag recording that the lookup was done. Awake fills the transform cache
 * at once. DeactivateChildren reads that field directly, so a subclass that overrides Awake needs
 * to call base.Awake. Helpers fetch or add components and deactivate the object or its direct
 * children.
 */
using System;
using UnityEngine;

namespace Zalvevex.Common
{
    public class Base : UnityEngine.MonoBehaviour
    {
        protected Transform _transform;
        protected Collider _collider;
        protected Rigidbody _rigidbody;
        protected GameObject _gameObject;

        protected bool _transformDidCache;
        protected bool _gameObjectDidCache;
        protected bool _colliderDidCache;
        protected bool _rigidBodyDidCache;

        public Transform transformCached
        {

            get
            {
                if (!_transformDidCache)
                {
                    _transform = transform;
                    _transformDidCache = true;
                }
                return _transform;
            }
        }

        public GameObject gameObjectCached
        {
            get
            {
                if (!_gameObjectDidCache)
                {
                    _gameObject = gameObject;
                    _gameObjectDidCache = true;
                }
                return _gameObject;
            }
        }

        public Collider colliderCached
        {
            get
            {
                // The flag is set even when GetComponent finds nothing, so a missing collider
                // stays cached as null and a collider added later is not picked up.
                if (!_colliderDidCache)
                {
                    _colliderDidCache = true;
                    _collider = GetComponent<Collider>();
                }
                return _collider;
            }
        }

        public Rigidbody rigidbodyCached
        {
            get
            {
                if (!_rigidBodyDidCache)
                {
                    _rigidBodyDidCache = true;
                    _rigidbody = GetComponent<Rigidbody>();
                }
                return GetComponent<Rigidbody>();
            }
        }

        protected virtual void Awake()
        {
            _transform = transform;
            _transformDidCache = true;
        }

        protected virtual void Start()
        {
        }

        protected T requireComponent<T>() where T : Component
        {
            return GetComponent<T>();
        }

        protected T requireComponentInChildren<T>() where T : Component
        {
            return GetComponentInChildren<T>();
        }

        /// <summary>
        /// This uses Unity's object truth test, so a null result leads to AddComponent, and a
        /// component already present is returned unchanged.
        /// </summary>
        protected T addComponentIfNotPresent<T>() where T : Component
        {
            T component = GetComponent<T>();
            if (!component)
            {
                component = gameObject.AddComponent<T>();
            }
            return component;
        }

        protected void requireNotNull(UnityEngine.Object o)
        {
        }

        public virtual void Deactivate()
        {
            gameObjectCached.SetActive(false);
        }

        public virtual void DeactivateChildren()
        {
            // Iterating a Transform yields only its direct children; deeper descendants keep their
            // own active flag, though they go inactive in the hierarchy along with their parent.
            foreach (Transform child in _transform)
                child.gameObject.SetActive(false);
        }
    }
}
