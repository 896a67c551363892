/*
 * Base for queued alerts; Show gets a callback to run when the alert is done.
 */
using System;
namespace Zalvevex.Common
{
    [Serializable]
    public abstract class Alert
    {
        public abstract void Show(Action completed);
    }
}
