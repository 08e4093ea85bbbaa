// Stand-in for the SponsorPay (Fyber) Unity plug-in (not the real one): no video or interstitial offers, the offer wall closes at once, a coin request brings 0 coins.
using UnityEngine;

namespace SponsorPay {
	public class SuccessfulCurrencyResponse {
		public double DeltaOfCoins { get; set; }
	}

	public class RequestError {
		public string Type;
		public string Code;
		public string Message;
	}

	public class SponsorPayPluginMonoBehaviour : MonoBehaviour {
		static SponsorPayPlugin pluginInstance;

		public static SponsorPayPlugin PluginInstance {
			get {
				if (pluginInstance == null) {
					pluginInstance = new SponsorPayPlugin();
				}
				return pluginInstance;
			}
		}
	}

#pragma warning disable CS0067 // events the real SDK raises on errors and on shown ads; with no offers they never come
	public class SponsorPayPlugin {
		public event NativeExceptionHandler OnNativeExceptionReceived;
		public event BrandEngageRequestResponseReceivedHandler OnBrandEngageRequestResponseReceived;
		public event BrandEngageRequestErrorReceivedHandler OnBrandEngageRequestErrorReceived;
		public event BrandEngageResultHandler OnBrandEngageResultReceived;
		public event SuccessfulCurrencyResponseReceivedHandler OnSuccessfulCurrencyRequestReceived;
		public event ErrorHandler OnDeltaOfCoinsRequestFailed;
		public event InterstitialRequestResponseReceivedHandler OnInterstitialRequestResponseReceived;
		public event InterstitialRequestErrorReceivedHandler OnInterstitialRequestErrorReceived;
		public event InterstitialStatusCloseHandler OnInterstitialStatusCloseReceived;
		public event InterstitialStatusErrorHandler OnInterstitialStatusErrorReceived;
		public event OfferWallResultHandler OnOfferWallResultReceived;
#pragma warning restore CS0067

		/// <summary>
		/// securityToken is ignored, and the returned string is only the app id and user id joined
		/// by a slash.
		/// </summary>
		public string Start(string appId, string userId, string securityToken) {
			Debug.Log("SponsorPay.Start app " + appId + ", user " + userId);
			return appId + "/" + userId;
		}

		public void EnableLogging(bool shouldEnableLogging) {
			Debug.Log("SponsorPay.EnableLogging " + shouldEnableLogging);
		}

		public void SetLogLevel(SPLogLevel logLevel) {
			Debug.Log("SponsorPay.SetLogLevel " + logLevel);
		}

		public void RequestBrandEngageOffers(string currencyName, bool queryVCS) {
			Debug.Log("SponsorPay.RequestBrandEngageOffers " + currencyName + " " + queryVCS + ": no offers");
			// Raised before this call returns, unlike native answers that come on a later frame; a
			// handler added after the request misses it, as with the offer wall and coin answers
			// below.
			if (OnBrandEngageRequestResponseReceived != null) {
				OnBrandEngageRequestResponseReceived(false);
			}
		}

		public void StartBrandEngage() {
			Debug.Log("SponsorPay.StartBrandEngage: no offer to show");
		}

		public void RequestInterstitialAds() {
			Debug.Log("SponsorPay.RequestInterstitialAds: no ads");
			if (OnInterstitialRequestResponseReceived != null) {
				OnInterstitialRequestResponseReceived(false);
			}
		}

		public void ShowInterstitialAd() {
			Debug.Log("SponsorPay.ShowInterstitialAd: no ad to show");
		}

		public void LaunchOfferWall(string currencyName) {
			Debug.Log("SponsorPay.LaunchOfferWall " + currencyName + ": closed");
			if (OnOfferWallResultReceived != null) {
				OnOfferWallResultReceived("CLOSE_FINISHED");
			}
		}

		public void RequestNewCoins() {
			Debug.Log("SponsorPay.RequestNewCoins: 0 coins");
			if (OnSuccessfulCurrencyRequestReceived != null) {
				OnSuccessfulCurrencyRequestReceived(new SuccessfulCurrencyResponse { DeltaOfCoins = 0 });
			}
		}
	}
}
