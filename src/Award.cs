/*
 * Abstract base for alerts that grant something. It stores a reason string and an id taken from
 * the concrete class name, and the id keys its localized texts.
 */
using UnityEngine;
using System;
using Zalvevex.Common;

namespace Zalvevex
{
    [Serializable]
    public abstract class Award : Alert
    {
        [SerializeField]
        protected string _id;

        [SerializeField]
        protected string _reason;

        [SerializeField]
        public int priority;

        public Award(string reason)
        {
            // The id is the runtime class name, so renaming a subclass changes its localization
            // keys: a class X looks up X, X_name and X_description.
            _id = GetType().Name;
            _reason = reason;
        }

        public override string ToString()
        {
            return LocalizationManager.GetLocalizedText(_id);
        }

        public string GetReason()
        {
            return _reason;
        }

        /// <summary>
        /// LocalizedName and LocalizedDescription read this virtual Id, but ToString reads _id
        /// directly, so overriding Id does not change ToString.
        /// </summary>
        public virtual string Id
        {
            get { return _id; }
        }

        public abstract void Double();
        public abstract void Tripple();

        public virtual string LocalizedName
        {
            get { return LocalizationManager.GetLocalizedText(Id + "_name"); }
        }

        public virtual string LocalizedDescription
        {
            get { return LocalizationManager.GetLocalizedText(Id + "_description"); }
        }
    }
}
