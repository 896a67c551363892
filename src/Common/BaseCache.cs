/*
 * Memoizes GetComponent<Base> lookups, keyed separately by Collider and by GameObject, so repeated
 * queries for the same object skip the component search.
 */
using UnityEngine;
using System.Collections.Generic;
using Zalvevex.Common;

namespace Zalvevex.Common
{
    public class BaseCache : Manager<BaseCache>
    {
        protected Dictionary<Collider, Base> _collider2Base = new Dictionary<Collider, Base>();
        protected Dictionary<GameObject, Base> _go2Base = new Dictionary<GameObject, Base> ();

        public Base GetCached ( Collider collider ) {
            // A missing component is cached as null, so later calls return null without searching
            // again.
            if ( !_collider2Base.ContainsKey ( collider ) ) 
                _collider2Base [collider] = collider.GetComponent<Base> ();

            return _collider2Base[collider];
        }

        public Base GetCached ( GameObject go ) {
            if ( !_go2Base.ContainsKey ( go ) )
                _go2Base [go] = go.GetComponent<Base> ();

            return _go2Base [go];
        }
    }
}
