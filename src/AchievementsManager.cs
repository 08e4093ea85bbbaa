/*
 * Turns game progress counters from WTQPlayer into achievement reports, sent through Google Play
 * Games on Android and Unity's Social API on other platforms. Event hooks for solves, hints and
 * multiplayer start and end, plus UpdateAllAchievements, call grouped Update methods. Each group
 * reads one counter, converts it to a 0..1 fraction of a goal and hands it to UpdateAchievement.
 * UpdateAchievement remaps the key on Android, scales it to percent and reports it only while the
 * player is logged in. The class is static and keeps no state besides the key map.
 */
using System.Collections.Generic;
using Evrerel.Interface;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.OurUtils;

public class AchievementsManager
{
	#region Achievements
	/// <summary>
	/// Keys are the game's own achievement names and values are the ids passed to Play Games on
	/// Android. A key missing from the map is sent unchanged.
	/// </summary>
	static Dictionary<string, string> achievementsAndroid = new Dictionary<string, string>(){
		{"WTQ.Achievement1", "ACHIEVEMENT_ID_1"},
		{"WTQ.Achievement2", "ACHIEVEMENT_ID_2"},
		{"WTQ.Achievement3", "ACHIEVEMENT_ID_3"},
		{"WTQ.Achievement4", "ACHIEVEMENT_ID_4"},
		{"WTQ.Achievement5", "ACHIEVEMENT_ID_5"},
		{"WTQ.Achievement6", "ACHIEVEMENT_ID_6"},
		{"WTQ.Achievement7", "ACHIEVEMENT_ID_7"},
		{"WTQ.Achievement8", "ACHIEVEMENT_ID_8"},
		{"WTQ.Achievement9", "ACHIEVEMENT_ID_9"},
		{"WTQ.Achievement10", "ACHIEVEMENT_ID_10"},
		{"WTQ.Achievement11", "ACHIEVEMENT_ID_11"},
		{"WTQ.Achievement12", "ACHIEVEMENT_ID_12"},
		{"WTQ.Achievement13", "ACHIEVEMENT_ID_13"},
		{"WTQ.Achievement14", "ACHIEVEMENT_ID_14"},
		{"WTQ.Achievement15", "ACHIEVEMENT_ID_15"},
		{"WTQ.Achievement16", "ACHIEVEMENT_ID_16"},
		{"WTQ.Achievement17", "ACHIEVEMENT_ID_17"},
		{"WTQ.Achievement18", "ACHIEVEMENT_ID_18"},
		{"WTQ.Achievement19", "ACHIEVEMENT_ID_19"},
		{"WTQ.Achievement20", "ACHIEVEMENT_ID_20"},
		{"WTQ.Achievement21", "ACHIEVEMENT_ID_21"},
		{"WTQ.Achievement22", "ACHIEVEMENT_ID_22"},
		{"WTQ.Achievement23", "ACHIEVEMENT_ID_23"},
		{"WTQ.Achievement24", "ACHIEVEMENT_ID_24"},
		{"WTQ.Achievement25", "ACHIEVEMENT_ID_25"},
		{"WTQ.Achievement26", "ACHIEVEMENT_ID_26"},
		{"WTQ.Achievement27", "ACHIEVEMENT_ID_27"},
		{"WTQ.Achievement28", "ACHIEVEMENT_ID_28"},
		{"WTQ.Achievement29", "ACHIEVEMENT_ID_29"},
		{"WTQ.Achievement30", "ACHIEVEMENT_ID_30"},
		{"WTQ.Achievement31", "ACHIEVEMENT_ID_31"},
		{"WTQ.Achievement32", "ACHIEVEMENT_ID_32"},
		{"WTQ.Achievement33", "ACHIEVEMENT_ID_33"},
		{"WTQ.Achievement34", "ACHIEVEMENT_ID_34"},
		{"WTQ.Achievement35", "ACHIEVEMENT_ID_35"},
		{"WTQ.Achievement36", "ACHIEVEMENT_ID_36"}
	};

	/// <summary>
	/// progress is a fraction where 1 means complete. For example, 0.35 becomes 35 after scaling:
	/// Android drops it, while other platforms report 35 percent. The callbacks ignore the report
	/// result, so a failed report is not retried here.
	/// </summary>
	public static void UpdateAchievement(string achID, float progress)
	{
		// The id is remapped only on Android, because the other branch reports the game key
		// directly.
		if (Application.platform == RuntimePlatform.Android && achievementsAndroid.ContainsKey(achID))
		{
			achID = achievementsAndroid[achID];
		}
		
		progress *= 100;
		
		// Nothing is reported while logged out. Each group recomputes its value from WTQPlayer on
		// its next call, for example through UpdateAllAchievements.
		if (WTQPlayer.Instance.GCLoggedIn)
		{
				if(Application.platform == RuntimePlatform.Android) 
		{
			
			// Play Games receives only completed achievements, so any progress below 100 is never
			// sent on Android.
			if (progress >= 100)
			{
				PlayGamesPlatform.Instance.ReportProgress(achID, progress, (bool obj) =>
				{
					return;
				});
			}
		}
		else {
			Social.ReportProgress(achID, progress, (result) =>
			{
				return;
			});
		}
		}
	}

	public static void CheckTrainingAchievementsOnSolve()
	{
		UpdateTrainingAchievements();
	}

	/// <summary>
	/// Runs after a normal quote is solved. The coin and multiplayer-win groups run only through
	/// UpdateAllAchievements.
	/// </summary>
	public static void CheckAchievementsOnSolve()
	{
		UpdateSolvedQuotesAchievements();

		UpdateQuoteTimeAchievements();
		UpdateQuoteLeadsAchievements();

		UpdateQuotesPerTimeAchievements();

		UpdateSolvedPacksAchievements();
	}

	public static void CheckAchievementsOnHint()
	{
		UpdateUsedHint1Achievements();
		UpdateUsedHint2Achievements();

		UpdateMultiplayerHintsAchievements();

		UpdateUsedHintForQuoteAchievements();
	}

	/// <summary>
	/// The start and end hooks run the same played-count update.
	/// </summary>
	public static void CheckAchievementsOnMLPStart()
	{
		UpdateMultiplayerPlayedAchievements();
	}

	public static void CheckAchievementsOnMLPEnd()
	{
		UpdateMultiplayerPlayedAchievements();
	}

	/// <summary>
	/// Re-reports every group from the current counters, so calling it again resends the same
	/// values.
	/// </summary>
	public static void UpdateAllAchievements()
	{
		UpdateTrainingAchievements();
		UpdateSolvedQuotesAchievements();

		UpdateUsedHint1Achievements();
		UpdateUsedHint2Achievements();
		UpdateUsedHintForQuoteAchievements();

		UpdateCoinsAchievements();

		UpdateMultiplayerPlayedAchievements();
		UpdateMultiplayerWonAchievements();
		UpdateMultiplayerHintsAchievements();

		UpdateQuoteTimeAchievements();
		UpdateQuoteLeadsAchievements();

		UpdateQuotesPerTimeAchievements();

		UpdateSolvedPacksAchievements();
	}


	public static void UpdateTrainingAchievements()
	{
		FinishedTrainingPack();
		FinishedFirstTrainingQuote();
	}

	public static void FinishedTrainingPack()
	{
		UpdateAchievement("WTQ.Achievement1", WTQPlayer.Instance.PackSolvedProgress(1));
	}

	public static void FinishedFirstTrainingQuote()
	{
		// Quote 1001 is checked by id, and the achievement is reported once its state is
		// QuoteGuessed.
		if(WTQPlayer.Instance.GetQuoteState(1001) == QuoteState.QuoteGuessed)
		{
			UpdateAchievement("WTQ.Achievement2", 1);
		}
	}

	public static void UpdateSolvedQuotesAchievements()
	{
		// Clamp01 caps each fraction at 1. For example, 30 solved gives 1.0 for the goal of 20,
		// 0.6 for 50, 0.3 for 100 and 0.15 for 200.
		int solved = WTQPlayer.Instance.GetSolvedCount();

		UpdateAchievement("WTQ.Achievement3", Mathf.Clamp01(solved / 20.0f));
		UpdateAchievement("WTQ.Achievement4", Mathf.Clamp01(solved / 50.0f));
		UpdateAchievement("WTQ.Achievement5", Mathf.Clamp01(solved / 100.0f));
		UpdateAchievement("WTQ.Achievement6", Mathf.Clamp01(solved / 200.0f));
	}

	public static void UpdateUsedHint1Achievements()
	{
		// GetTotalHints takes argument 0 here, 1 in the next method and 2 in the multiplayer hint
		// group. Each of the first two uses goals of 20, 50 and 100.
		int hints = WTQPlayer.Instance.GetTotalHints(0);

		UpdateAchievement("WTQ.Achievement7", Mathf.Clamp01(hints / 20.0f));
		UpdateAchievement("WTQ.Achievement8", Mathf.Clamp01(hints / 50.0f));
		UpdateAchievement("WTQ.Achievement9", Mathf.Clamp01(hints / 100.0f));
	}

	public static void UpdateUsedHint2Achievements()
	{
		int hints = WTQPlayer.Instance.GetTotalHints(1);

		UpdateAchievement("WTQ.Achievement10", Mathf.Clamp01(hints / 20.0f));
		UpdateAchievement("WTQ.Achievement11", Mathf.Clamp01(hints / 50.0f));
		UpdateAchievement("WTQ.Achievement12", Mathf.Clamp01(hints / 100.0f));
	}

	public static void UpdateUsedHintForQuoteAchievements()
	{
		// Uses the highest number of hints spent on any single quote, with goals of 5 and 10.
		int hints = WTQPlayer.Instance.GetMaxHintsPerQuote();

		UpdateAchievement("WTQ.Achievement13", Mathf.Clamp01(hints / 5.0f));
		UpdateAchievement("WTQ.Achievement14", Mathf.Clamp01(hints / 10.0f));
	}

	public static void UpdateCoinsAchievements()
	{
		int gold = WTQPlayer.Instance.gold;

		// Achievements 15 and 16 need exact equality, so they fire only when gold is exactly 0 or
		// exactly 1000 at the moment of the check. Achievement 17 grows toward 3000.
		if (gold == 0)
			UpdateAchievement("WTQ.Achievement15", 1);
		if (gold == 1000)
			UpdateAchievement("WTQ.Achievement16", 1);

		UpdateAchievement("WTQ.Achievement17", Mathf.Clamp01(gold / 3000.0f));
	}

	public static void UpdateMultiplayerPlayedAchievements()
	{
		int played = WTQPlayer.Instance.MLPPlayed;

		// Dividing by 1 completes this achievement after any single played match.
		UpdateAchievement("WTQ.Achievement18", Mathf.Clamp01(played / 1.0f));
		UpdateAchievement("WTQ.Achievement19", Mathf.Clamp01(played / 20.0f));
		UpdateAchievement("WTQ.Achievement20", Mathf.Clamp01(played / 50.0f));
		UpdateAchievement("WTQ.Achievement21", Mathf.Clamp01(played / 100.0f));
	}

	public static void UpdateMultiplayerWonAchievements()
	{
		int won = WTQPlayer.Instance.MLPWon;

		UpdateAchievement("WTQ.Achievement22", Mathf.Clamp01(won / 20.0f));
		UpdateAchievement("WTQ.Achievement23", Mathf.Clamp01(won / 50.0f));
		UpdateAchievement("WTQ.Achievement24", Mathf.Clamp01(won / 100.0f));
	}

	public static void UpdateMultiplayerHintsAchievements()
	{
		int hints = WTQPlayer.Instance.GetTotalHints(2);

		UpdateAchievement("WTQ.Achievement25", Mathf.Clamp01(hints / 1.0f));
	}

	public static void UpdateQuoteTimeAchievements()
	{
		float min = WTQPlayer.Instance.GetMinSolveTime();
		float max = WTQPlayer.Instance.GetMaxSolveTime();

		// Each check is a one-shot report: a minimum solve time under 60 grants 26, and a maximum
		// over 60*60 = 3600 grants 32. Both compare in whatever unit the solve-time getters
		// return.
		if(min < 60)
			UpdateAchievement("WTQ.Achievement26", 1);

		if (max > 60 * 60)
			UpdateAchievement("WTQ.Achievement32", 1);
	}

	public static void UpdateQuoteLeadsAchievements()
	{
		int leads = WTQPlayer.Instance.GetMaxSolveLeads();

		// Strictly more than 50 is required, so exactly 50 leads does not qualify.
		if (leads > 50)
			UpdateAchievement("WTQ.Achievement31", 1);
	}

	public static void UpdateQuotesPerTimeAchievements()
	{
		// The period arguments are 5, 60 and 24*60 = 1440. Achievements 28 and 29 both use the 60
		// period, with goals of 10 and 20.
		int quotesPerSession = WTQPlayer.Instance.GetMaxSolvedCountInPeriod(5);
		int quotesPerHour = WTQPlayer.Instance.GetMaxSolvedCountInPeriod(60);
		int quotesPerDay = WTQPlayer.Instance.GetMaxSolvedCountInPeriod(24*60);

		UpdateAchievement("WTQ.Achievement27", Mathf.Clamp01(quotesPerSession / 5.0f));
		UpdateAchievement("WTQ.Achievement28", Mathf.Clamp01(quotesPerHour / 10.00f));
		UpdateAchievement("WTQ.Achievement29", Mathf.Clamp01(quotesPerHour / 20.0f));
		UpdateAchievement("WTQ.Achievement30", Mathf.Clamp01(quotesPerDay / 50.0f));
	}

	public static void UpdateSolvedPacksAchievements()
	{
		// Goals are 3, 6, 9 and 12 solved packs. For example, 7 packs gives 1, 1, 0.78 and 0.58.
		int countInNormalPacks = WTQPlayer.Instance.GetSolvedPacksCount();
		UpdateAchievement("WTQ.Achievement33", Mathf.Clamp01(countInNormalPacks / 3.0f));
		UpdateAchievement("WTQ.Achievement34", Mathf.Clamp01(countInNormalPacks / 6.0f));
		UpdateAchievement("WTQ.Achievement35", Mathf.Clamp01(countInNormalPacks / 9.0f));
		UpdateAchievement("WTQ.Achievement36", Mathf.Clamp01(countInNormalPacks / 12.0f));
	}
	#endregion
}
