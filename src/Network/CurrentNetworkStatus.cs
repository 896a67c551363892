/*
 * Single network status in the Meta context; online means internet and server are both available,
 * whatever the team service state.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

namespace Zalvevex.Network
{
    [Unique, Meta]
    public class CurrentNetworkStatusComponent : IComponent
    {
        public NetworkStatus status;
    }

    public class NetworkStatus
    {
        public bool InternetConnectionAvailable;
        public bool ServerAvailable;
        public bool TeamServiceAvailable;

        /// <summary>
        /// Example: internet up and server down gives false.
        /// </summary>
        public bool IsOnline
        {
            get { return InternetConnectionAvailable && ServerAvailable; }
        }
    }
}
