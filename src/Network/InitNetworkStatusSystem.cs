/*
 * Entitas initialize system that keeps the shared Contexts it is given at construction so its
 * initialize step can reach them.
 */
using Entitas;
using UnityEngine;

namespace Zalvevex.Network

{
    public class InitNetworkStatusSystem :
        IInitializeSystem
    {
        Contexts _contexts;

        public InitNetworkStatusSystem(Contexts contexts)
        {
            _contexts = contexts;
        }


        public void Initialize()
        {

        }
    }
}
