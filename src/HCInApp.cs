using System;

namespace Zalvevex
{
    /// <summary>
    /// A hard currency product: the store product id and the gems it gives.
    /// </summary>
    [Serializable]
    public class HCInApp
    {
        public string productId;
        public int amount;
    }
}
