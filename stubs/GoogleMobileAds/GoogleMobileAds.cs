// Stand-in for the Google Mobile Ads (AdMob) Unity plug-in (not the real one): the banner logs what it is asked and shows nothing.
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api {
	/// <summary>
	/// Only Bottom is declared here; the plug-in's AdPosition also has Top, the four corners and
	/// Center.
	/// </summary>
	public enum AdPosition {
		Bottom
	}

	public class AdSize {
		readonly int width;
		readonly int height;

		public static readonly AdSize Banner = new AdSize(320, 50);

		AdSize(int width, int height) {
			this.width = width;
			this.height = height;
		}

		public override string ToString() {
			return width + "x" + height;
		}
	}

	public class AdRequest {
		readonly List<string> testDevices;

		AdRequest(List<string> testDevices) {
			this.testDevices = testDevices;
		}

		public override string ToString() {
			return "test devices: " + string.Join(", ", testDevices);
		}

		public class Builder {
			readonly List<string> testDevices = new List<string>();

			public Builder AddTestDevice(string deviceId) {
				testDevices.Add(deviceId);
				return this;
			}

			public AdRequest Build() {
				return new AdRequest(testDevices);
			}
		}
	}

	public class BannerView {
		readonly string adUnitId;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position) {
			this.adUnitId = adUnitId;
			Debug.Log("AdMob.BannerView " + adUnitId + " " + adSize + " " + position);
		}

		public void LoadAd(AdRequest request) {
			Debug.Log("AdMob.BannerView.LoadAd " + adUnitId + " (" + request + ")");
		}

		public void Show() {
			Debug.Log("AdMob.BannerView.Show " + adUnitId);
		}

		public void Hide() {
			Debug.Log("AdMob.BannerView.Hide " + adUnitId);
		}

		public void Destroy() {
			Debug.Log("AdMob.BannerView.Destroy " + adUnitId);
		}
	}
}
