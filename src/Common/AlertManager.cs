/*
 * Holds Alert objects in a list created with a fixed storage key in Initialize, and shows them one
 * at a time. EnqueueAlert adds to the back and PushAlert to the front. ShowNext removes the front
 * alert and passes it the callback, and ShowAll chains ShowNext through those callbacks until the
 * list is empty. AlertQueue is null until Initialize runs.
 */
using System.Collections.Generic;
using System;
namespace Zalvevex.Common
{
    public class AlertManager : Manager<AlertManager>
    {
        protected const string persistentStorageKey = "elmevex.alert";
        protected PersistentList<Alert> _alertList = null;

        protected List<Alert> AlertQueue
        {
            get
            {
                return _alertList == null ? null : _alertList.List;
            }
        }

        protected override void Initialize()
        {
            base.Initialize();
            _alertList = new PersistentList<Alert>();
            _alertList.Init(persistentStorageKey);
        }

        public void EnqueueAlert(Alert alert)
        {
            AlertQueue.Add(alert);
        }
        public bool IsEmpty
        {
            get
            {
                return _alertList == null || _alertList.List.Count < 1;
            }
        }

        public void PushAlert(Alert alert)
        {
            AlertQueue.Insert(0, alert);
        }
        /// <summary>
        /// Each alert is inserted at the front in turn, so the order ends up reversed: pushing [A,
        /// B, C] leaves C, B, A ahead of the older alerts.
        /// </summary>
        internal void PushAlerts<T>(List<T> alerts) where T : Alert
        {
            for (int i = 0; i < alerts.Count; i++)
            {
                PushAlert(alerts[i]);
            }
        }

        public bool HasAlertOfType(Type type)
        {
            return _alertList.List.Exists((alert) =>
            {
                return alert.GetType() == type;
            });
        }
        public Alert ShowNext(Action completed = null)
        {
            if (AlertQueue.Count > 0)
            {
                Alert alert = AlertQueue[0];
                AlertQueue.RemoveAt(0);
                // A null alert (one whose class could not be read back) completes at once.
                if (alert == null)
                {
                    if (completed != null)
                        completed();
                }
                else alert.Show(completed);
                return alert;
            }
            else
                return null;
        }
        /// <summary>
        /// It moves on only when an alert calls its completed callback; if Show calls that callback
        /// at once, the calls nest one level deeper for each alert.
        /// </summary>
        public virtual void ShowAll(Action completed = null)
        {
            if (AlertQueue.Count > 0)
                ShowNext(() =>
                {
                    ShowAll(completed);
                });
            else if (completed != null)
                completed();
        }

    }
}
