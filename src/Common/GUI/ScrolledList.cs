using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.Common.GUI
{
    /// <summary>
    /// Shows one copy of the element prefab per data item under the container. The prefab holds a
    /// ScrolledListElement&lt;TData&gt;; when the prefab is a Button, its click goes to the element's
    /// Click. Copies are kept and reused by the next LoadView; those not needed are hidden.
    /// </summary>
    public class ScrolledList<TData, TElement> : Base where TElement : Component
    {
        [SerializeField] protected TElement _elementPrefab;
        [SerializeField] protected Transform _container;

        private readonly List<TElement> _views = new List<TElement>();

        public event Action OnViewLoaded = () => { };

        public bool IsInitialized { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            // The prefab is only a template; its copies are what the list shows.
            _elementPrefab.gameObject.SetActive(false);
        }

        /// <summary>
        /// Initializes the list unless a caller already did.
        /// </summary>
        protected override void Start()
        {
            if (!IsInitialized)
                Init();
        }

        public virtual void Init()
        {
            IsInitialized = true;
        }

        public virtual void LoadView(IEnumerable<TData> elements)
        {
            var count = 0;
            foreach (var data in elements)
            {
                if (count == _views.Count)
                    _views.Add(CreateView());
                var view = _views[count++];
                // Activated before SetData, so elements that skip drawing while inactive draw.
                view.gameObject.SetActive(true);
                view.GetComponent<ScrolledListElement<TData>>().SetData(data, _container);
            }
            for (var i = count; i < _views.Count; i++)
                _views[i].gameObject.SetActive(false);
            OnViewLoaded();
        }

        private TElement CreateView()
        {
            var view = Instantiate(_elementPrefab, _container, false);
            var button = view as Button;
            if (button != null)
                button.onClick.AddListener(view.GetComponent<ScrolledListElement<TData>>().Click);
            return view;
        }
    }
}
