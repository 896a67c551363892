/*
 * Game modes tied to a sub-scene. The generic GameMode<T> finds or loads the sub-scene named by
 * _sceneName in InitializeMode, hides its root, shows it in OnEnter, and hides it again through
 * the exit chain in OnExit. InitializeMode must run first, since it creates the exit queue and
 * sets _subScene. It also records the object as the static Instance for T.
 */
using UnityEngine;
using System;
using Zalvevex.Common;

namespace Zalvevex
{
    public abstract class GameMode : MonoBehaviour
    {
        protected GameMode()
        {
        }
        public virtual void InitializeMode(Action completedCallback)
        {
            _exitEvent = new EventChainQueue();
            completedCallback?.Invoke();
        }

        public virtual void OnEnter()
        {
        }
        public EventChainQueue Exiting { get { return _exitEvent; } }
        public virtual void OnExit()
        {
            _exitEvent.NotifyAll(null);
        }

        private EventChainQueue _exitEvent;
    }

    public class GameMode<T> : GameMode where T : GameMode<T>
    {
        public GameMode()
        {
        }
        public override void InitializeMode(Action completedCallback)
        {
            // Passing null keeps the base from signalling completion early, so completedCallback
            // fires only after InitSubScene has run. The callback must not be null on either
            // branch below.
            base.InitializeMode(null);
            _instance = (T)(object)this;
            SubScene subScene = SubSceneManager.GetSubScene(_sceneName);

            if (subScene == null)
            {
                SubSceneManager.LoadSubScene(_sceneName, (SubScene subscene) =>
                {
                    InitSubScene(subscene);
                    completedCallback.Invoke();
                }, null);
            }
            else
            {
                InitSubScene(subScene);
                completedCallback.Invoke();
            }
        }

        public static T Instance { get { return _instance; } }

        protected virtual void InitSubScene(SubScene subScene)
        {
            _subScene = subScene;
            _subScene.Root.SetActive(false);
        }

        public override void OnEnter()
        {
            _subScene.Root.SetActive(true);
        }

        public override void OnExit()
        {
            // This is queued before base.OnExit notifies the chain, so hiding the root is one of
            // the exit steps.
            Exiting.Enqueue((completed) =>
            {
                _subScene.Root.SetActive(false);
                completed.Invoke();
            });
            base.OnExit();
        }

        [SerializeField] protected string _sceneName;
        protected SubScene _subScene;
        private static T _instance;
    }
}
