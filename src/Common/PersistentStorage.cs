using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zalvevex.Common
{
    /// <summary>
    /// The game's save store, written through to PlayerPrefs. Objects are kept as their type name
    /// and JSON, so an abstract type (Award, Alert) reads back as the class that was saved.
    /// Save lets the Saving listeners write their state and then writes the file; it also runs when
    /// the application quits. Load raises Loaded so listeners read their state again.
    /// </summary>
    public static class PersistentStorage
    {
        private const string ListSeparator = "\u001f";

        public static BetterEvent Saving { get; private set; }
        public static BetterEvent Loaded { get; private set; }

        private static readonly HashSet<string> _dontSync = new HashSet<string>();

        static PersistentStorage()
        {
            ResetListeners();
            Application.quitting += Save;
        }

        /// <summary>
        /// A new play session starts without the listeners of the objects of the last one.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void ResetListeners()
        {
            Saving = new BetterEvent();
            Loaded = new BetterEvent();
            _dontSync.Clear();
        }

        public static bool HasKey(string key)
        {
            return PlayerPrefs.HasKey(key);
        }

        public static void DeleteKey(string key)
        {
            PlayerPrefs.DeleteKey(key);
        }

        public static void Clear()
        {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
        }

        public static void Save()
        {
            Saving.Invoke();
            PlayerPrefs.Save();
        }

        public static void Load(bool isSync = false)
        {
            Loaded.Invoke();
        }

        /// <summary>
        /// Marks a key as local to this device, so a cloud sync leaves it alone.
        /// </summary>
        public static void SetDontSync(string key)
        {
            _dontSync.Add(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        public static long GetLong(string key, long defaultValue = 0)
        {
            long value;
            return long.TryParse(PlayerPrefs.GetString(key, null), out value) ? value : defaultValue;
        }

        public static void SetLong(string key, long value)
        {
            PlayerPrefs.SetString(key, value.ToString());
        }

        public static bool GetBool(string key, bool defaultValue = false)
        {
            return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
        }

        public static void SetBool(string key, bool value)
        {
            PlayerPrefs.SetInt(key, value ? 1 : 0);
        }

        public static string GetString(string key, string defaultValue = null)
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        /// <summary>
        /// DateTime.MinValue when nothing was saved.
        /// </summary>
        public static DateTime GetDate(string key)
        {
            return DateTime.FromBinary(GetLong(key, DateTime.MinValue.ToBinary()));
        }

        public static void SetDate(string key, DateTime value)
        {
            SetLong(key, value.ToBinary());
        }

        public static List<string> GetStringList(string key)
        {
            string joined = PlayerPrefs.GetString(key, null);
            if (string.IsNullOrEmpty(joined))
                return new List<string>();
            return new List<string>(joined.Split(new[] { ListSeparator }, StringSplitOptions.None));
        }

        public static void SetStringList(string key, List<string> value)
        {
            PlayerPrefs.SetString(key, string.Join(ListSeparator, value.ToArray()));
        }

        public static T GetObject<T>(string key) where T : class
        {
            return Deserialize(PlayerPrefs.GetString(key, null)) as T;
        }

        public static void SetObject<T>(string key, T value) where T : class
        {
            PlayerPrefs.SetString(key, Serialize(value));
        }

        /// <summary>
        /// Reads the saved object into obj now (a new one when nothing is saved and obj is null),
        /// saves it on every Save and hands a newly loaded one to loaded on every Load.
        /// </summary>
        public static void RegisterObject<T>(string key, ref T obj, Action<T> loaded) where T : class, new()
        {
            if (HasKey(key))
                obj = GetObject<T>(key);
            else if (obj == null)
                obj = new T();
            T current = obj;
            Saving.Add(() => SetObject(key, current));
            Loaded.Add(() =>
            {
                if (!HasKey(key))
                    return;
                current = GetObject<T>(key);
                loaded(current);
            });
        }

        internal static string Serialize(object value)
        {
            if (value == null)
                return string.Empty;
            Type type = value.GetType();
            return type.FullName + ", " + type.Assembly.GetName().Name + "\n" + JsonUtility.ToJson(value);
        }

        internal static object Deserialize(string saved)
        {
            if (string.IsNullOrEmpty(saved))
                return null;
            int split = saved.IndexOf('\n');
            Type type = Type.GetType(saved.Substring(0, split));
            return type == null ? null : JsonUtility.FromJson(saved.Substring(split + 1), type);
        }
    }
}
