/*
 * Three levels of network reachability: none, carrier data, or Wi-Fi.
 */
namespace cyriLia.Certificati.Core
{
	public enum NetworkStatus
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaWiFiNetwork
	}
}
