/*
 * Shows up to three life icons for a consumable item, one active icon per level, and plays a
 * particle burst when an icon turns off. The life-lost sound is tied to the object's lifetime,
 * while level updates are followed only while the object is enabled.
 */
using Zalvevex.Common;
using System.Collections.Generic;
using UnityEngine;

namespace Zalvevex
{
    public class LifeIndicator : MonoBehaviour
    {
        [SerializeField] protected string _consumableId;
        [SerializeField] protected GameObject _iconGo;
        [SerializeField] protected ParticleSystem _particleSystem;
        [SerializeField] protected AudioClip _clip;
        [SerializeField] protected float _volume;

        protected List<GameObject> _icons;

        private ConsumableItem _item;

        void Awake()
        {
            _item = ConsumableManager.GetItemById(_consumableId);
            // Left only when this object is destroyed, so the sound plays even while it is disabled.
            LifeConsumable.LifeLost += PlayLifeLost;
        }

        void OnDestroy()
        {
            LifeConsumable.LifeLost -= PlayLifeLost;
        }

        void PlayLifeLost(LifeConsumable obj)
        {
            UISound.Player.PlayClip(_clip, _volume, true);
        }

		private void OnEnable()
		{
            if (_icons == null)
            {
                _icons = new List<GameObject>();
            }

			// The loop starts from the current count, so icons are created only on the first
			// enable and are never duplicated.
			for (int i = _icons.Count; i < 3; i++)
            {
                var icon = Instantiate(_iconGo);
                icon.transform.SetParent(this.transform, false);
                icon.transform.localScale = Vector3.one;
                _icons.Add(icon);
            }

			for (int i = 0; i < _icons.Count; i++)
			{
                // At level 2, icons 0 and 1 are shown and icon 2 is hidden.
                _icons[i].SetActive((i < _item.Level));
            }

            // The template is hidden after cloning so that only the copies show.
            _iconGo.SetActive(false);

            _item.LevelChanged += Refresh;
		}

		private void OnDisable()
		{
			_item.LevelChanged -= Refresh;
		}

		private void Refresh()
        {
			for (int i = 0; i < _icons.Count; i++)
			{
                bool wasActive = _icons[i].activeSelf;
                _icons[i].SetActive((i < _item.Level));
                // Only a change from shown to hidden plays the burst. Going from level 3 to level
                // 2 hides icon 2 and plays it once.
                if( wasActive && !_icons[i].activeSelf)
				{
                    _particleSystem.Play();
				}
            }
        }
    }
}
