using System.Collections.Generic;

namespace Zalvevex.Common
{
    /// <summary>
    /// A list kept under one storage key: read at Init and on every Load, written on every Save.
    /// Items keep their own class, so a list of a base type holds its subclasses.
    /// </summary>
    public class PersistentList<T> where T : class
    {
        private string _key;

        public List<T> List { get; private set; }

        public PersistentList()
        {
            List = new List<T>();
        }

        public void Init(string key)
        {
            _key = key;
            Read();
            PersistentStorage.Saving.Add(Write);
            PersistentStorage.Loaded.Add(Read);
        }

        private void Read()
        {
            List = new List<T>();
            foreach (var saved in PersistentStorage.GetStringList(_key))
                List.Add(PersistentStorage.Deserialize(saved) as T);
        }

        private void Write()
        {
            var saved = new List<string>();
            foreach (var item in List)
                saved.Add(PersistentStorage.Serialize(item));
            PersistentStorage.SetStringList(_key, saved);
        }
    }
}
