using System.Net.NetworkInformation;

namespace Evrerel.Network
{
	public static class Reachability
	{
		/// <summary>
		/// NotReachable when no network interface is up; any connection counts as local area.
		/// </summary>
		public static UnityEngine.NetworkReachability NetworkReachability
		{
			get
			{
				return NetworkInterface.GetIsNetworkAvailable() ? UnityEngine.NetworkReachability.ReachableViaLocalAreaNetwork : UnityEngine.NetworkReachability.NotReachable;
			}
		}
	}
}
