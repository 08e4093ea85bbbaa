using UnityEngine;

namespace Evrerel
{
	/// <summary>
	/// Структура устройства.  
	/// Предоставляет информацию об аппаратной части и ее платформе для предоставления данных для интернет страницы поддержки.
	/// </summary>
	public static class Device
	{
		/// <summary>
		/// Cached after the first read of Quality, so the score is computed once per run.
		/// </summary>
		private static int? _quality;
		
		/// <summary>
		/// Возвращает оценку производительности устройства
		/// </summary>
		/// <value>Returns quality on the scale of 0 to 5</value>
		public static int Quality
		{
			get
			{
				if (!_quality.HasValue)
					_quality = ComputeQuality();

				return _quality.Value;
			}
		}
		
		/// <summary>
		/// Returns model string like iPhone3,1 for iOS and manufacturer and model for android.
		/// </summary>
		/// <value>The model.</value>
		public static string Model 
		{
			get
			{
				return SystemInfo.deviceModel;
			}
		}
		
		/// <summary>
		/// Returns true if current model is same or newer than the one specified.
		/// </summary>
		/// <returns><c>true</c> if is at least the specified model; otherwise, <c>false</c>.</returns>
		/// <param name="model">Model.</param>
		private static bool IsAtLeast (string model)
		{
			// Plain culture-aware string order, not numeric, so "iPhone10,1" sorts before "iPhone3,1".
			return Model.CompareTo(model) >= 0;
		}
		
		/// <summary>
		/// Returns human-readable device name.
		/// </summary>
		/// <value>The name.</value>
		public static string Name 
		{ 
			get
			{
				return Model;
			}
		}
		
		/// <summary>
		/// Текущая платформа
		/// </summary>
		/// <value>The name of the platform.</value>
		private static string _platformName;
		public static string PlatformName
		{
			get
			{
				if (_platformName == null)
				{
					switch (Application.platform) 
					{
						case RuntimePlatform.Android:
							_platformName = "Android";
							break;
						case RuntimePlatform.IPhonePlayer:
							_platformName = "iOS";
							break;
						case RuntimePlatform.WP8Player:
							_platformName = "WP8";
							break;
						default:
							// Every platform not listed, editor and desktop included, reports as
							// MacOSX.
							_platformName = "MacOSX";
							break;
					}
				}
				return _platformName;
			}
		}
		
		/// <summary>
		/// Является ли устройство планшетом
		/// </summary>
		/// <value><c>true</c> if this instance is tablet; otherwise, <c>false</c>.</value>
		private static bool _isTablet = dpi == 0f ? false : (Mathf.Min(Screen.width, Screen.height) / dpi > 4.7f);
		public static bool IsTablet
		{
			get
			{
				return _isTablet;
			}
		}
		
		/// <summary>
		/// Вертикальная ориентация
		/// </summary>
		/// <value><c>true</c> if this instance is portrait; otherwise, <c>false</c>.</value>
		public static bool IsPortrait
		{
			get
			{
				return Screen.height > Screen.width;
			}
		}
		
		/// <summary>
		/// Соотношение высоты экрана к ширине
		/// </summary>
		public static float Aspect
		{
			get
			{
				return (float)Screen.height / (float)Screen.width;
			}
		}
		
		/// <summary>
		/// Плотность пикселей экрана
		/// </summary>
		public static float dpi
		{
			get
			{
				return Screen.dpi;
			}
		}
		
		/// <summary>
		/// Static and named like object.ToString, so it must be called as Device.ToString() to be
		/// reached.
		/// </summary>
		public static string ToString ()
		{
			return string.Format("[Device:\nModel: {0}\nName: {1}\nQuality: {2}\nIsTablet: {3}\nAspect: {4}\nDPI: {5}]",
				Model, Name, Quality, IsTablet, Aspect, dpi);
		}
		
		/// <summary>
		/// Performance indicator
		/// </summary>
		/// <returns></returns>
		private static int ComputeQuality ()
		{
			// Only the Android estimate is used here, on every platform; the iOS model table below
			// is never called.
			return ComputeAndroidQuality();
		}
		
		/// <summary>
		/// Returns screen DPI.
		/// </summary>
		/// <returns></returns>
		private static float ComputeIOSDPI ()
		{
			return Screen.dpi;
		}
		
		private static int ComputeIOSQuality ()
		{
			if (Model.StartsWith("iPhone6") || Model.StartsWith("iPad4"))
				return 6;
			else if (Model.StartsWith("iPhone5") || Model.StartsWith("iPad3"))
				return 5;
			else if (Model.StartsWith("iPhone4") || Model.StartsWith("iPad2") || Model.StartsWith("iPod5"))
				return 4;
			else if (Model.StartsWith("iPhone3") || Model.StartsWith("iPad1") || Model.StartsWith("iPod4"))
				return 3;
			else if (Model.StartsWith("iPhone2") || Model.StartsWith("iPod3"))
				return 2;
			else if (Model.StartsWith("iPhone1") || Model.StartsWith("iPod2") || Model.StartsWith("iPod1"))
				return 1;
			// Models outside the table get 100, far above every listed score.
			return 100;
		}
		
		private static int ComputeAndroidQuality ()
		{
			int shaderLevel = SystemInfo.graphicsShaderLevel;
			int fillrate = SystemInfo.graphicsPixelFillrate;
			int memSize = SystemInfo.graphicsMemorySize;
			int cores = SystemInfo.processorCount;
		
			// guess Pixel fill-rate
			if (fillrate < 0)
			{
				// defaults
				if (shaderLevel < 10) fillrate = 1000; // no shaders
				else if (shaderLevel < 20) fillrate = 1300; // geforce 7 gen
				else if (shaderLevel < 30) fillrate = 2000; // geforce 8 gen
				else fillrate = 3000; // no idea
				// cores multiplier
				if (cores >= 6) fillrate *= 3;
				else if (cores >= 3) fillrate *= 2;
				else if (cores < 3) fillrate /= 2;
				// memory multiplier
				if (memSize >= 512 || memSize == 0) fillrate *= 2;
				else if (memSize <= 128) fillrate /= 2;
				// resolution multiplier
				if (Screen.width * Screen.height >= 1918080) fillrate *= 2;
			}
			
			// compute quality
			int W = Screen.width;
		    int H = Screen.height;
		    // Per-frame cost grows with pixel count plus a fixed 120000. Example: 1280x720 gives
		    // (921600 + 120000) * 3e-05 ≈ 31.2.
		    double time = (W * H + 120000) * 3e-05;
		    // Thresholds scale the cost above; element 0 is never compared, so the result ranges
		    // from 0 to 5.
		    double[] disposition = new double[] {
				5, // StartUpTimeCost
		        30, // S3Mini - 5 sec
		        80, // SGB Fascinate - 10-13 sec
		        130, // Galaxy SS\Alpha - 13-15sec
		        200, // Nexus One,IDOL - 15+ sec
		        320, // N900 - очень плохо
		    };
			
		    int quality = 0;
		    while(quality < disposition.Length - 1 && fillrate > time * disposition[quality + 1]) ++quality;
			
		    return quality;
		}
		
		/// <summary>
		/// Используется ли 12-часовой формат времени
		/// </summary>
		/// <value><c>true</c> if the device uses 12-hour time format; otherwise, <c>false</c>.</value>
		public static bool Is12HourFormat
		{
			get
			{
				// A new Java object is created and released on every read; this only works on
				// Android with that plugin present.
				using (AndroidJavaObject obj = new AndroidJavaObject("com.vitotechnology.plugin.AmPlugin"))
					return !obj.Call<bool>("Is24HourFormat");
			}
		}
	}
}
