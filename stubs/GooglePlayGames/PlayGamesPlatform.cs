// Stand-in for the Google Play Games Unity plug-in (not the real one): one local player signs in; achievements are kept in memory, scores only logged.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames {
	public class PlayGamesPlatform : ISocialPlatform {
		static PlayGamesPlatform instance;
		readonly LocalUser user = new LocalUser();
		readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
		readonly ISavedGameClient savedGame = new SavedGameClient();
		readonly IRealTimeMultiplayerClient realTime = new RealTimeClient();

		public static PlayGamesPlatform Instance {
			get {
				if (instance == null) {
					instance = new PlayGamesPlatform();
				}
				return instance;
			}
		}

		public static PlayGamesPlatform Activate() {
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser { get { return user; } }
		public ISavedGameClient SavedGame { get { return savedGame; } }
		public IRealTimeMultiplayerClient RealTime { get { return realTime; } }

		public bool IsAuthenticated() {
			return user.authenticated;
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			Debug.Log("PlayGames.ReportProgress " + achievementID + " " + progress + (user.authenticated ? "" : " (not signed in)"));
			if (user.authenticated) {
				achievements[achievementID] = progress;
			}
			callback(user.authenticated);
		}

		public void ReportScore(long score, string board, Action<bool> callback) {
			Debug.Log("PlayGames.ReportScore " + board + " " + score + (user.authenticated ? "" : " (not signed in)"));
			callback(user.authenticated);
		}

		/// <summary>
		/// Writes the stored progress to the log instead of opening the Play Games achievements
		/// screen.
		/// </summary>
		public void ShowAchievementsUI() {
			Debug.Log("PlayGames achievements (" + achievements.Count + "):");
			foreach (KeyValuePair<string, double> a in achievements) {
				Debug.Log("  " + a.Key + " " + a.Value + "%");
			}
		}

		/// <summary>
		/// Lists only achievements reported while signed in during this session, each with the last
		/// progress given; the plug-in loads every achievement defined for the game.
		/// </summary>
		public void LoadAchievements(Action<IAchievement[]> callback) {
			List<IAchievement> list = new List<IAchievement>();
			foreach (KeyValuePair<string, double> a in achievements) {
				list.Add(new Achievement { id = a.Key, percentCompleted = a.Value });
			}
			callback(list.ToArray());
		}

		class LocalUser : ILocalUser {
			internal bool authenticated;

			public string id { get { return "local-player"; } }
			public string userName { get { return "Player"; } }

			public void Authenticate(Action<bool> callback) {
				authenticated = true;
				Debug.Log("PlayGames: signed in as " + id + " (" + userName + ")");
				callback(true);
			}
		}

		class Achievement : IAchievement {
			public string id;
			public double percentCompleted;
		}
	}
}

namespace GooglePlayGames.BasicApi {
	public enum DataSource {
		ReadCacheOrNetwork
	}
}

namespace GooglePlayGames.OurUtils {
}
