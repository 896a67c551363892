using UnityEngine;

namespace Zalvevex.Common.GUI
{
    /// <summary>
    /// One row of a scrolled list: keeps the data it shows in DataCache. Subclasses draw the data
    /// in SetData/UpdateData (calling the base first) and may act on Click.
    /// </summary>
    public class ScrolledListElement<T> : Base
    {
        public T DataCache { get; protected set; }

        /// <summary>
        /// Keeps the data and places the element under parentTransform; callers that only refresh a
        /// nested element pass its current parent.
        /// </summary>
        public virtual void SetData(T data, Transform parentTransform)
        {
            DataCache = data;
            transformCached.SetParent(parentTransform, false);
        }

        /// <summary>
        /// Swaps the data in place, without moving the element.
        /// </summary>
        public virtual void UpdateData(T data)
        {
            DataCache = data;
        }

        public virtual void Click()
        {
        }
    }
}
