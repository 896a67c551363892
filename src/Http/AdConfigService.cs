/*
 * Asks the ad server, at AdURL rather than BaseURL, for a Team by posting the market and country
 * code as JSON to /getTeam.
 */
namespace Zalvevex.Http
{
    public class AdConfigService : Common.Manager<AdConfigService>
    {
        static string ServiceEndpoint => RequestRunner.AdURL;

        public void GetFile(string countryCode, string market, RequestRunner.RequestFinishedHandler<Team> callback)
        {
            var postParams = new AdConfigParams { market = market, countryCode = countryCode };
		    StartCoroutine(RequestRunner.Instance.SendAndReceive(ServiceEndpoint + "/getTeam", postParams, callback));

        }
		
	}
}
