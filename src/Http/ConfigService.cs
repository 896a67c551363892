/*
 * Fetches every ConfigRecord by sending an empty string body to /config/getAll. The body is empty
 * but not null, so RequestRunner still sends it as a POST rather than a GET.
 */
using UnityEngine;

namespace Zalvevex.Http
{
    public class ConfigService : Common.Manager<ConfigService>
    {
        static string ServiceEndpoint => RequestRunner.BaseURL + "/config";

        public void GetAll(RequestRunner.RequestFinishedHandler<ConfigRecord[]> callback)
        {
            StartCoroutine(RequestRunner.Instance.SendAndReceiveStringParams(ServiceEndpoint + "/getAll", string.Empty, callback));
        }
    }
}
