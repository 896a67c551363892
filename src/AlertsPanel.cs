/*
 * Opening this panel shows all queued alerts, passing nextPanel.Open to AlertManager as the
 * callback.
 */
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using UnityEngine;

namespace Zalvevex
{

    class AlertsPanel : Panel
    {
        public Panel nextPanel;
        public override void OnOpen()
        {
            Manager<AlertManager>.Instance.ShowAll(nextPanel.Open);
        }
    }
}
