/*
 * Shows an image when the chat manager reports newly downloaded messages and hides it when it
 * reports chat messages shown. Subscription happens on the first OnEnable only, guarded by
 * _initialized. OnDestroy removes both handlers if a ChatManager instance still exists.
 */
using System.Collections.Generic;
using Zalvevex.Common;
using Zalvevex.Http;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.GUI
{
	public class ChatAchtung : MonoBehaviour
	{
		public Image _achtungImage;
		private bool _initialized;

		protected void Init()
		{
			if (_initialized)
				return;
			// Starts hidden, so the image appears only after a download event arrives.
			HideAchtung();		
			Manager<ChatManager>.Instance.NewMessagesDownloaded.Add(Instance_NewMessagesDownloaded);
			Manager<ChatManager>.Instance.ChatMessagesShown.Add(Instance_ChatMessagesShown);
			_initialized = true;
		}

		private void Instance_ChatMessagesShown()
		{
			HideAchtung();
		}

		private void Instance_NewMessagesDownloaded(List<ChatMessage> msgs)
		{
			ShowAchtung();
		}

		private void OnEnable()
		{
			Init();		
		}

		private void OnDestroy()
		{
			if (Manager<ChatManager>.HasInstance)
			{
				Manager<ChatManager>.Instance.NewMessagesDownloaded.Remove(Instance_NewMessagesDownloaded);
				Manager<ChatManager>.Instance.ChatMessagesShown.Remove(Instance_ChatMessagesShown);
			}
		}


		private void ShowAchtung()
		{
			_achtungImage.Show();
		}

		private void HideAchtung()
		{
			_achtungImage.Hide();
		}

	}
}
