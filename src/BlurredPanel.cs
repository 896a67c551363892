/*
 * Shows a panel over a blurred snapshot of the main camera and fades it in and out on unscaled
 * time. Init links the RawImage to the RenderBlurTexture on Camera.main and builds one reusable
 * fade-in tween, so Initialize must run before OnOpen. When the fade-in finishes, it turns off the
 * main camera, may pause the game, and enables input. OnClose turns the camera back on and fades
 * out before the base close, or closes at once when the panel is inactive.
 */
using DG.Tweening;
using ExtraeLib;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex
{
  [RequireComponent(typeof(CanvasGroup))]
  [RequireComponent(typeof(RawImage))]
  public class BlurredPanel : Panel
  {
    private RenderBlurTexture _blurScript;
    private bool _initialized;
    private Tween _tweenIn;
    private Tween _tweenOut;
    private Camera _mainCamera;
    private RawImage _image;
    private CanvasGroup _canvas;

    public bool BlurEnabled {get; set;}

    public override void Initialize(PanelManager manager)
    {
      base.Initialize(manager);
      Init();
    }

    private void Init()
    {
      if (_initialized) return;

      BlurEnabled = true;
      _image = GetComponent<RawImage>();
      _canvas = GetComponent<CanvasGroup>();
      _mainCamera = Camera.main;
      _blurScript = _mainCamera.GetComponent<RenderBlurTexture>();
      _image.texture = _blurScript.Texture;
      _initialized = true;

      _canvas.alpha = 0f;
      // SetAutoKill(false) keeps the tween alive so OnOpen can restart it on every open.
      // SetUpdate(true) lets it play while the game is paused.
      _tweenIn = _canvas.DOFade(1f, 0.3f).SetUpdate(true).SetAutoKill(false).Pause().OnComplete(() =>
      {
        if (!gameObject.activeInHierarchy) return;

        if (BlurEnabled)
        {
          // Once the panel is opaque, the blurred texture rendered in OnOpen covers the scene, so
          // the camera can stop rendering.
          _mainCamera.enabled = false;
        }
        if (_pauseOnOpen)
        {
          PauseManager.SetPause(true);
        }
        
        _canvas.interactable = true;
      });
    }

    public override void OnOpen()
    {
      GameObjectCached.SetActive(true);
      _canvas.interactable = false;

      if (BlurEnabled)
      {
        _blurScript.Render();
        _image.enabled = true;
      }
      else
      {
        _image.enabled = false;
      }

      // A fade-out still running from a close would close the panel again.
      _tweenOut.Kill();
      _tweenIn.Restart(true);

      InvokeOpened();
    }

    public override void OnClose()
    {
      if (_pauseOnOpen)
      {
        PauseManager.SetPause(false);
      }

      // If Init never ran, the method stops here, before any tween or base close.
      if (_mainCamera == null) return;

      // Pausing the fade-in stops its OnComplete from turning off the camera that is switched back
      // on next.
      _tweenIn.Pause();
      _mainCamera.enabled = true;

      if (gameObject.activeInHierarchy)
      {
        _tweenOut = _canvas.DOFade(0f, 0.3f).SetUpdate(true).OnComplete(() => { base.OnClose(); });
      }
      else
      {
        _canvas.alpha = 0f;
        base.OnClose();
      }
    }
  }
}
