/*
 * Submits per-session scores to leaderboards, through Play Games on Android and Unity's Social API
 * elsewhere. Scores are sent only while WTQPlayer reports a login, and the callbacks discard the
 * result.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.OurUtils;

public class LeaderboardsManager
{
	#region Leaderboards
	/// <summary>
	/// Maps the game's own leaderboard keys to Play Games ids. Only the keys listed here are
	/// translated, and others pass through unchanged.
	/// </summary>
	static Dictionary<string, string> leaderboardsAndroid = new Dictionary<string, string>(){
		{"WTQ.LeaderboardInt2", "LEADERBOARD_ID_2"},
		{"WTQ.LeaderboardInt3", "LEADERBOARD_ID_3"},
		{"WTQ.LeaderboardInt4", "LEADERBOARD_ID_4"},
	};
	
	public static void SubmitLeaderboard(string leaderboardID, int score)
	{
		if (Application.platform == RuntimePlatform.Android && leaderboardsAndroid.ContainsKey(leaderboardID))
		{
			leaderboardID = leaderboardsAndroid[leaderboardID];
		}

		// When the player is logged out the score is dropped, and nothing is queued for later.
		if (WTQPlayer.Instance.GCLoggedIn)
		{
			if(Application.platform == RuntimePlatform.Android) 
			{
				PlayGamesPlatform.Instance.ReportScore(score, leaderboardID, (bool success) =>
				{
				});
			}
			else {
				Social.ReportScore(score, leaderboardID, (bool result) =>
				{
				});
			}
		}
	}
	
	/// <summary>
	/// Each wrapper pairs one game leaderboard key with one per-session counter from WTQPlayer.
	/// </summary>
	public static void UpdateSolvedLeaderboard()
	{
		SubmitLeaderboard("WTQ.LeaderboardInt4", WTQPlayer.Instance.Score_QuotesSolvedPerSession);
	}

	public static void UpdateMLPLeaderboard()
	{
		SubmitLeaderboard("WTQ.LeaderboardInt2", WTQPlayer.Instance.Score_MLPWonPerSession);
	}

	public static void UpdateLeadsLeaderboard()
	{
		SubmitLeaderboard("WTQ.LeaderboardInt3", WTQPlayer.Instance.Score_LeadsMadePerSession);
	}
	#endregion
}
