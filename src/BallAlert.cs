/*
 * Shows a popup for one ball: the prefab is instantiated once into static fields, and each Show
 * swaps in this ball's mesh and texture, activates it, and waits for a pointer press. That press
 * restarts the out tween and calls completed after the tween's duration.
 */
using DG.Tweening;
using System.Linq;
using Zalvevex.Common;
using UnityEngine;
using UnityEngine.EventSystems;


namespace Zalvevex
{

	public class BallAlert : Alert
	{


		private const string prefabPath = "BallAlert";
		private static GameObject _prefab;
		private static MeshFilter _meshFilter;
		private static Material _material;
		private static EventTrigger _eventTrigger;
		private static Tween _outTween;

		[SerializeField]
		private BallAsset _ball;

		public BallAlert (BallAsset ball)
		{
			_ball = ball;
		}

		public override void Show (System.Action completed)
		{
			LoadPrefab ();
			_material.mainTexture = (Texture2D)ResourcesManager.Load (_ball.MainTexturePath);
			_meshFilter.sharedMesh = ResourcesManager.LoadMesh (_ball.MeshPath);
			_prefab.SetActive (true);
			EventTrigger.Entry entry = new EventTrigger.Entry ();
			entry.eventID = EventTriggerType.PointerDown;
			entry.callback.AddListener ((eventData) => {
				_outTween.Restart ();
				// The entry removes itself, so each Show answers only one press and later Shows
				// don't stack handlers.
				_eventTrigger.triggers.Remove (entry);
				Timer.InvokeDelayed (_outTween.Duration (), completed, false);
			});
			_eventTrigger.triggers.Add (entry);
		}

		private static void LoadPrefab ()
		{
			// Later calls reuse the same scene object.
			if (_prefab != null)
				return;
			_prefab = UnityEngine.Object.Instantiate (Resources.Load<GameObject> (prefabPath));
			_material = _prefab.GetComponentInChildren<MeshRenderer> ().material;
			_meshFilter = _prefab.GetComponentInChildren<MeshFilter> ();
			_eventTrigger = _prefab.GetComponentInChildren<EventTrigger> ();
			_outTween = DOTween.TweensById ("BallAlert.Out", false).First ();
		}
	}
}
