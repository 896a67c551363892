/*
 * Manages one talking-head window that is reused for every message. Initialize creates it under
 * the manager and sets OnWindowClose as its close handler. Show moves it to the top of the current
 * panel and stores a close callback. After the delay, it puts the kicker in a talk pose unless a
 * round is running. The list and prefix overloads chain messages, so each close shows the next and
 * only the last runs the caller's callback. OnWindowClose returns the window, ends the talk pose
 * when tricks are idle, and runs the stored callback once.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using Zalvevex.Common;
using Zalvevex.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex
{
  public class TalkingHeadManager : Manager<TalkingHeadManager>
  {
    [SerializeField]
    protected TalkingHeadDisplay _displayPrefab;
    private Tween _fadeIn;
    private TalkingHeadDisplay _window;
    private Transform _transform;
    private Action _closeCallback;

    protected override void Initialize()
    {
      _transform = transform;
      _window = Instantiate(_displayPrefab);
      _window.TransformCached.SetParent(_transform, false);
      _window.CloseCallback = OnWindowClose;
    }

    public static void Show(string messageCode, Action closeCallback = null, float delay = 0f, bool modal = true)
    {
      var display = Instance._window;
      display.TransformCached.SetParent(Zalvevex.Common.GUI.PanelManager.Current.transformCached, false);
      display.TransformCached.SetAsLastSibling();
      display.Show(messageCode, delay, modal);

      // Only one callback is kept, so a new Show replaces the callback of a message that has not
      // closed yet.
      Instance._closeCallback = closeCallback;

      Common.Timer.InvokeDelayed(delay, () =>
      {
        if (!RoundManager.IsRunning)
        {
          Manager<KickerController>.Instance.EnterTalkPose();
        }
      }, false);
    }

    public static void Show(List<string> messageCodes, Action closeCallback = null, float delay = 0f, bool modal = true)
    {
      // An empty list shows nothing.
      if (messageCodes.Count > 0)
        ShowOneMessage(messageCodes, 0, closeCallback, delay, modal);
    }

    /// <summary>
    /// Builds codes prefix0 to prefix(count-1), so "Intro" with 3 gives Intro0, Intro1, Intro2; a
    /// count of zero gives an empty list, which shows nothing.
    /// </summary>
    public static void Show(string codePrefix, int codeCount, Action callback = null, float delay = 0f, bool modal = true)
    {
      var list = new List<string>();
      for (var i = 0; i < codeCount; i++)
      {
        list.Add(codePrefix + i);
      }
      Show(list, callback, delay, modal);
    }

    public static void Hide()
    {
      Instance._window.Close();
    }

    private static void ShowOneMessage(List<string> messageCodes, int i, Action closeCallback, float delay, bool modal)
    {
      Show(messageCodes[i], () =>
      {
        if (i < messageCodes.Count - 1)
        {
          // Later messages get a delay of 0, so only the first waits. With three codes, code 0
          // opens after the delay, closing it shows 1, closing 1 shows 2, and closing 2 runs
          // closeCallback.
          ShowOneMessage(messageCodes, i + 1, closeCallback, 0f, modal);
        }
        else if (closeCallback != null)
        {
          closeCallback();
        }
      }, delay, modal);
    }

    private void OnWindowClose()
    {
      if (TrickManager.CurrentState is IdleTrickState)
      {
        Manager<KickerController>.Instance.ExitTalkPose();
      }

      // The window goes back under the manager so it is not left under a panel that may close.
      _window.TransformCached.SetParent(_transform, false);

      if (_closeCallback != null)
      {
        // The field is cleared before the call because a chained callback calls Show, which stores
        // the next callback; clearing it afterwards would erase that one.
        var tmpCloseCallback = _closeCallback;
        _closeCallback = null;
        tmpCloseCallback();
      }
    }
  }
}
