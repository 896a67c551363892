/*
 * Shows at most one connection-problem label, checked in this order: no network, server not
 * running, server busy creating matches. When none of these applies it hides itself.
 * SetConnectionMessage returns true only in that last case, so callers can use it as a gate before
 * loading content.
 */
using UnityEngine;
using TMPro;
using Zalvevex.Common;
using Zalvevex.Http;

namespace Zalvevex.GUI
{
    public class ConnectionErrorIndicator : MonoBehaviour
    {
        [SerializeField]
        protected Transform NoInternetLabel;
        [SerializeField]
        protected Transform ServerErrorLabel;
        [SerializeField]
        protected Transform CreatingMatchesLabel;

        private void OnEnable()
        {
            SetConnectionMessage();
        }

        public bool SetConnectionMessage()
        {
            HideAll();
            bool connected = false;
            if (!Manager<NetworkManager>.Instance.HasNetworkConnection)
            {
                NoInternetLabel.Show();
            }
            else if (!Manager<RequestRunner>.Instance.ServerRunning)
            {
                ServerErrorLabel.Show();
            }
            else if (Manager<TeamManager>.Instance.ServerBusyCreatingMatches)
            {
                CreatingMatchesLabel.Show();
            }
            else
            {
                connected = true;
            }

            // When connected the indicator deactivates itself, also when the call comes from
            // OnEnable.
            gameObject.SetActive(!connected);
            return connected;
        }

        private void HideAll()
        {
            NoInternetLabel.Hide();
            ServerErrorLabel.Hide();
            CreatingMatchesLabel.Hide();
        }
    }
}
