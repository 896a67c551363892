using System;
using UnityEngine;

namespace Zalvevex.Common
{
    /// <summary>
    /// An int kept in memory masked with a random key, so a memory scanner does not find the plain
    /// value. Reads as an int wherever one is expected.
    /// </summary>
    [Serializable]
    public class SecureInt
    {
        private static readonly System.Random _keys = new System.Random();

        [SerializeField]
        private int _key;

        [SerializeField]
        private int _masked;

        public SecureInt() : this(0)
        {
        }

        public SecureInt(int value)
        {
            _key = _keys.Next(int.MinValue, int.MaxValue);
            Value = value;
        }

        public SecureInt(SecureInt other) : this(other.Value)
        {
        }

        public int Value
        {
            get { return _masked ^ _key; }
            set { _masked = value ^ _key; }
        }

        public static implicit operator int(SecureInt secureInt)
        {
            return secureInt.Value;
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
