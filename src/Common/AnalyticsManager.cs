/*
 * Passes every analytics call on to all AnalyticsProvider components on this same object.
 * Initialize collects them into _providers once and initializes each in component order, and every
 * logging or user-property method then loops over that array in the same order. _providers stays
 * null until Initialize has run, so calling any other method before then throws a
 * NullReferenceException from its foreach.
 */
using UnityEngine;

namespace Zalvevex.Common
{
    /// <summary>
    /// Hands every event and user property to the analytics providers on its object, each set up
    /// once when the manager initializes.
    /// </summary>
    public class AnalyticsManager : Manager<AnalyticsManager>
    {
        private AnalyticsProvider[] _providers;

        protected override void Initialize()
        {
            base.Initialize();
            // Only components on this GameObject are found, not those on children, and a provider
            // added after Initialize is never called.
            _providers = GetComponents<AnalyticsProvider>();
            foreach (var provider in _providers)
            {
                provider.Initialize();
            }
        }

        public void LogEvent(string evt, string paramKey, string paramValue)
        {
            foreach (var provider in _providers)
            {
                provider.LogEvent(evt, paramKey, paramValue);
            }
        }

        /// <summary>
        /// The overload is chosen at compile time by the argument's static type: a string goes to
        /// the overload above, and anything else, such as a boxed int, comes here for each provider
        /// to format.
        /// </summary>
        public void LogEvent(string evt, string paramKey, object paramValue)
        {
            foreach (var provider in _providers)
            {
                provider.LogEvent(evt, paramKey, paramValue);
            }
        }

        public void SetGender(string gender)
        {
            foreach (var provider in _providers)
            {
                provider.SetGender(gender);
            }
        }

        public void SetBirthYear(int birthYear)
        {
            foreach (var provider in _providers)
            {
                provider.SetBirthYear(birthYear);
            }
        }
    }
}
