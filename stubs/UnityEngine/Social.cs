// Stand-in for UnityEngine (not the real engine, which is not rebuilt): Social and the SocialPlatforms interfaces; the default platform has no signed-in user.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string id { get; }
		string userName { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
	}

	public interface IAchievement { }

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowAchievementsUI();
		void LoadAchievements(Action<IAchievement[]> callback);
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter { }

namespace UnityEngine
{
	public static class Social
	{
		public static ISocialPlatform Active { get; set; } = new NoPlatform();

		public static ILocalUser localUser { get { return Active.localUser; } }

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
		public static void LoadAchievements(Action<IAchievement[]> callback) { Active.LoadAchievements(callback); }

		sealed class NoPlatform : ISocialPlatform, ILocalUser
		{
			public ILocalUser localUser { get { return this; } }
			public string id { get { return ""; } }
			public string userName { get { return ""; } }

			/// <summary>
			/// Sign-in always reports failure in this stub, whereas Unity's own local platform
			/// reports success.
			/// </summary>
			public void Authenticate(Action<bool> callback) { callback?.Invoke(false); }
			public void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback?.Invoke(false); }
			public void ReportScore(long score, string board, Action<bool> callback) { callback?.Invoke(false); }
			public void ShowAchievementsUI() { Debug.Log("ShowAchievementsUI: nothing to show"); }
			public void LoadAchievements(Action<IAchievement[]> callback) { callback?.Invoke(new IAchievement[0]); }
		}
	}
}
