/*
 * Shows the equipped ball, swapping its texture and mesh, fading it out and in, and keeping the
 * choice in persistent storage. Awake caches the renderer, material and mesh filter, loads every
 * BallAsset under Balls/ and builds the shadow tween. Init then sorts those assets, restores the
 * saved ball and hooks Load and Save to storage events. The material's current shader tells the
 * fade methods which state the ball is in.
 */
#pragma warning disable 108
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;
using Zalvevex.Common;
using UnityEngine.Events;
using DG.Tweening;

namespace Zalvevex
{
	public class BallItemInstance : BaseInitializable
	{
		private const string saveKey = "elmevex.ball.equipped";

		[SerializeField]
		protected Transform _graphicsContainer;

		[SerializeField]
		protected BallAsset _defaultBall;

		[SerializeField]
		protected Shader _transparentShader;

		[SerializeField]
		protected Shader _defaultShader;

		[SerializeField]
		protected Projector _blobShadow;

		public BallAsset EquippedBall{ get{return _equippedBall;} }

		private BallAsset _equippedBall;
		private Material _ballMaterial;
		private MeshRenderer _renderer;
		private MeshFilter _meshFilter;
		private List<BallAsset> _config;

		private Tween _blobTween;

		protected override void Awake ()
		{
			base.Awake();

			_renderer = _graphicsContainer.GetComponentInChildren<MeshRenderer>();
			// Takes the renderer's own material, so the shader and alpha changes below affect only
			// this ball.
			_ballMaterial = _renderer.material;
			_meshFilter = _graphicsContainer.GetComponentInChildren<MeshFilter>();

			_config = Resources.LoadAll<BallAsset>("Balls/").ToList();

			// Paused and kept alive so FadeOut can restart it to shrink the shadow to 0 and FadeIn
			// can play it backwards to restore the size.
			_blobTween = DOTween.To(() => _blobShadow.orthographicSize, x=> _blobShadow.orthographicSize = x, 0f, 0.15f).SetAutoKill(false).Pause();
		}

		public override void Init ()
		{
			foreach (BallAsset ball in _config)
			{
				ball.Init();
			}
			// Orders Config by unlock level ascending, so levels 5, 1, 3 become 1, 3, 5.
			_config.Sort((x, y) => x.UnlocksAtLevel.CompareTo(y.UnlocksAtLevel));
			Load();
			PersistentStorage.Loaded.Add(Load);
			PersistentStorage.Saving.Add(Save);
		}

		public void FadeOut()
		{
			if (_ballMaterial.shader == _transparentShader) return;

			ChangeShader(true);
			_ballMaterial.DOFloat(0f, "_Alpha", .35f).OnComplete(()=> _renderer.enabled = false);
			_blobTween.Restart(true);
		}

		public void FadeIn()
		{			
			if (_ballMaterial.shader == _defaultShader)
			{
				BallController.Instance.Reset();
				return;
			}

			// Waits 0.3 s, then shows the ball and restores the shadow as the fade starts; the
			// opaque shader returns only once alpha reaches 1.
			_ballMaterial.DOFloat(1f, "_Alpha", .35f).SetDelay(.3f).OnStart(()=>
				{
					BallController.Instance.Reset();
					_renderer.enabled = true;
					_blobTween.PlayBackwards();
				}
			).OnComplete(()=>
				{
					ChangeShader(false);
				}
			);
		}

		public void ChangeShader(bool transparent)
		{
			if (transparent)
			{
				_ballMaterial.shader = _transparentShader;
			}
			else
			{
				_ballMaterial.shader = _defaultShader;
			}
		}

		public Transform GraphicsTransform
		{
			get
			{
				return _graphicsContainer;
			}
		}

		public List<BallAsset> Config
		{
			get
			{
				return _config;
			}
		}

		private void Save()
		{
			PersistentStorage.SetString(saveKey, _equippedBall.Id);
		}

		private void Load()
		{
			string ballId = PersistentStorage.GetString(saveKey);
			// An empty saved id means the default ball, and an unknown or unowned id falls back to
			// it below.
			var ballAsset = string.IsNullOrEmpty(ballId)? _defaultBall : _config.Find(b => b.Id == ballId);
			if (ballAsset != null && ballAsset.IsOwned)
			{
				EquipBall(ballAsset);
			}
			else
			{
				EquipBall(_defaultBall);
			}
		}

		public void EquipBall(BallAsset newBall)
		{
			if (_meshFilter == null) return;
			// Skipping the ball already equipped avoids unloading a texture it still uses.
			if (_equippedBall == newBall) return;

			if (_equippedBall != null)
			{
				ResourcesManager.Unload(_equippedBall.MainTexturePath);
				_equippedBall.SetEquipped(false);
			}

			_ballMaterial.mainTexture = (Texture2D)ResourcesManager.Load(newBall.MainTexturePath);
			_meshFilter.sharedMesh = ResourcesManager.LoadMesh(newBall.MeshPath);
			newBall.SetEquipped(true);
			_equippedBall = newBall;
		}
	}
}
