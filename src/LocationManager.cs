/*
 * Keeps the list of locations and loads one location subscene at a time. At start it adopts an
 * already loaded location subscene as current; otherwise it loads the saved location, falling back
 * to the default. LoadLocation unloads the current subscene, loads the new one and raises an event
 * before and after. Each time the current location is set, its id is written to persistent
 * storage. OdrLoadingLocationRoutine can run alongside a load and ends it once
 * locationLoadingTimeout seconds of real time have passed since LoadLocation began.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zalvevex.Common;
using UnityEngine;

namespace Zalvevex
{
    public class LocationManager : Manager<LocationManager>
    {
        private const string LocationSaveKey = "LocationManager.ActiveLocation";

        [SerializeField]
        protected List<Location> _locations;
        [SerializeField]
        protected string _defaultLocationId;

        private Location _currentLocation;

        private static Location _loadingLocation;
        /// <summary>
        /// Real time at which the latest load started; OdrLoadingLocationRoutine measures the
        /// timeout from it.
        /// </summary>
        private static float _startLoadingTime;
        public static float locationLoadingTimeout = 240.0f;
        public static bool locationDownloaded = false;

        public static event Action<Location> OnLocationBeganToLoad = delegate { };
        public static event Action<Location> OnLocationLoaded = delegate { };

        protected override void Initialize()
        {
            base.Initialize();
            foreach (var location in _locations)
                location.Initialize();

        }

        private void Start()
        {
            if (IsLoading == false && _currentLocation == null) //it's magical way to get current location name :)
                foreach (var loc in Locations)
                    if (SubSceneManager.IsSubSceneLoaded(loc.scene))
                    {
                        _currentLocation = loc;
                        break;
                    }

            // Sorting puts owned locations first, so the fallback in LoadLocation picks the owned
            // one with the lowest order.
            Locations.Sort();
            if (_currentLocation == null)
                SetupAndLoadFirstLocation();
        }

        public static void SetupAndLoadFirstLocation()
        {
            Locations.Sort();

            // An empty or unknown saved id finds no match, so the default location is used
            // instead.
            string curId = PersistentStorage.GetString(LocationSaveKey, string.Empty);
            Location curLoc = GetLocationById(curId);
            if (curLoc == null)
                curLoc = GetLocationById(Instance._defaultLocationId);
            LoadLocation(curLoc);
        }

        public static List<Location> Locations { get { return Instance._locations; } }

        public static Location CurrentLocation
        {
            get { return Instance._currentLocation; }
            protected set
            {
                // Storing the id lets SetupAndLoadFirstLocation restore this location at the next
                // start.
                PersistentStorage.SetString(LocationSaveKey, value.id);
                PersistentStorage.SetDontSync(LocationSaveKey);
                Instance._currentLocation = value;
            }
        }

        public static void SaveCurrentLocation()
        {
            PersistentStorage.SetString(LocationSaveKey, CurrentLocation.id);
        }

        /// <summary>
        /// Returns DefaultLocation for DailyContent.
        /// Res doesn't depend on ownership.
        /// </summary>
        public static Location DefaultLocation { get { return GetLocationById(Instance._defaultLocationId); } }

        public static Location GetLocationById(string locationId)
        {
            return Instance._locations.Find(l => l.id == locationId);
        }

        public static bool IsLoading { get; protected set; }
        public static bool IsTimeout { get; protected set; }

        public static void LoadLocation(Location location)
        {
            // An unowned location is swapped for the first owned location in list order.
            if (location.IsOwned == false)
            {
                LoadLocation(Locations.Find(l => l.IsOwned));
                return;
            }
            IsLoading = true;
            IsTimeout = false;
            OnLocationBeganToLoad(location);

            // The old subscene is unloaded before the new one is requested; on the first load
            // there is nothing to unload.
            if (CurrentLocation != null)
            {
                SubSceneManager.UnloadSubScene(CurrentLocation.scene, useFader: true);
            }

            _startLoadingTime = Time.realtimeSinceStartup;
            SubSceneManager.LoadSubScene(location.scene,
            (subScene) =>
            {
                // A null subscene means the load failed or was stopped. The current location then
                // stays as it was, and listeners receive it with IsTimeout set.
                if (subScene != null)
                {
                    CurrentLocation = location;
                    IsLoading = false;
                    Manager<AnalyticsManager>.Instance.LogEvent(SpecificEvents.LOCATION_LOADED,
                        "sceneName", location.scene);
                    OnLocationLoaded(location);
                }
                else
                {
                    IsTimeout = true;
                    IsLoading = false;
                    OnLocationLoaded(CurrentLocation);
                }
            },
            location.odrTag);
        }

        public static IEnumerator OdrLoadingLocationRoutine()
        {
            while (IsLoading)
            {
                // Once the timeout passes, loading routines are stopped and IsLoading is cleared,
                // so the loop ends after the next wait.
                if (Time.realtimeSinceStartup - _startLoadingTime > locationLoadingTimeout)
                {
                    IsTimeout = true;
                    SubSceneManager.StopLoadRoutines();
                    IsLoading = false;
                    yield return null;
                }
                yield return new WaitForSeconds(0.1f);
            }
        }
    }
}
