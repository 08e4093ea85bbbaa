/*
 * Holds the player's progress as a process-wide singleton: per-quote level data and solve dates,
 * bought packs, session scores, social counters, and coin and multiplayer totals. Coins and
 * multiplayer stats are kept per device id in dictionaries and read as sums across all entries,
 * while writes add the difference to the current device's entry. Saving and loading go through
 * CloudManager calls. A versioned binary data file in the player directory can also be loaded; its
 * coin and multiplayer values stay in private fields until ResaveGold and ResaveMLP merge them
 * under a FromFileSave entry. The statistics methods scan the levels dictionary and the solve
 * dates to derive counts, times and hint totals.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class WTQPlayer
{
    /// <summary>
    /// Keyed by quote id. An entry is created by AddGameState, by GetGameState or when the data
    /// file is loaded.
    /// </summary>
    Dictionary<int, LevelData> levels = new Dictionary<int,LevelData>();
    /// <summary>
    /// Solve time per quote id, written when a quote is marked solved; the since-to statistics read
    /// it for every guessed level.
    /// </summary>
    Dictionary<int, DateTime> solveDates = new Dictionary<int, DateTime>();
    public HashSet<int> availablePacks = new HashSet<int>();

    public int Score_QuotesSolvedPerSession;
    public int Score_MLPWonPerSession;
    public int Score_LeadsMadePerSession;
    public int tweets;
    public int fbposts;
    public int maxLoginStreak;
    public int loginStreak;

    //Gold
    int m_gold;
    /// <summary>
    /// Coins per device id. The gold property sums all the values, so an entry merged from another
    /// device adds to the total.
    /// </summary>
    public Dictionary<string, int> goldForDevice = new Dictionary<string, int>();

    public delegate void OnGoldChangedHandler();
    public event OnGoldChangedHandler OnGoldChanged;

    //MLP
    int m_MLPPlayed;
    int m_MLPWon;
    int m_MLPHints;
    /// <summary>
    /// Components are floats, so GetMLPValue rounds them when reading.
    /// </summary>
    public Dictionary<string, Vector3> MLPForDevice = new Dictionary<string, Vector3>(); //X - played, Y - won, Z - hints

    //GameCenter
    public bool GCLoggedIn;
    public string deviceID = "DeviceIDDesktop";
    /// <summary>
    /// Starts empty, so playerID returns deviceID until a GCID is assigned.
    /// </summary>
    public string GCID = Application.platform == RuntimePlatform.OSXEditor ? String.Empty : String.Empty;
    public string GCName = String.Empty;

    public class MLPStatsData
    {
        public MLPStatsData()
        {
            m_multiplayerHints = 0;
            m_multiplayerWon = 0;
            m_multiplayerHints = 0;
        }

        int m_multiplayerPlayed;
        int m_multiplayerWon;
        int m_multiplayerHints;
    }

    public Dictionary<int, LevelData>.KeyCollection LevelKeys
    {
        get
        {
            if (levels == null) return null;
            return levels.Keys;
        }
    }

    /// <summary>
    /// Replaces the field-initialized deviceID with the platform's unique device identifier, so
    /// per-device entries are keyed by this device.
    /// </summary>
    private WTQPlayer()
    {
        _handle = GCHandle.Alloc(this, GCHandleType.Normal);
        lastLogin = DateTime.Now;
        goldForDevice = new Dictionary<string, int>();
        MLPForDevice = new Dictionary<string, Vector3>();
        deviceID = SystemInfo.deviceUniqueIdentifier;
    }

    // Game Instance Singleton
    private static readonly WTQPlayer instance = new WTQPlayer();

    private GCHandle _handle;

    // Static Read-Only Property
    public static WTQPlayer Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Used as the save directory name, so setting a GCID changes which folder PlayerDirectoryPath
    /// points to.
    /// </summary>
    public string playerID
    {
        get
        {
			if (GCID != null && GCID != String.Empty)
			{
				return GCID;
			} else {
			
				return deviceID;
			}
        }
    }
    
    public int gold
    {
        get
        {
            int res = 0;
            foreach (string ID in goldForDevice.Keys)
            {
                res += goldForDevice[ID];
            }
            return res;
        }
        set
        {
            // Setting works by delta. For example, entries {A: 50, B: 30} on device A and gold =
            // 100 give delta 20, so A becomes 70 and the sum is 100. A missing current-device
            // entry is added holding just the delta.
            int delta = value - gold;
            if (goldForDevice.ContainsKey(deviceID))
            {
                goldForDevice[deviceID] += delta;
            } else
            {
                goldForDevice.Add(deviceID, delta);
            }
            GoldChanged();
        }
    }

    public void GoldChanged()
    {
        if (OnGoldChanged != null)
            OnGoldChanged();
    }

    /// <summary>
    /// index picks the Vector3 component: 0 is played, 1 is won, 2 is hints. A new device entry
    /// starts at zero with only that component set.
    /// </summary>
    void SetMLPData(int index, int delta)
    {
        if (MLPForDevice.ContainsKey(deviceID))
        {
            Vector3 v = MLPForDevice[deviceID];
            v[index] += delta;
            MLPForDevice[deviceID] = v;
        } else
        {
            Vector3 v = Vector3.zero;
            v[index] = delta;
            MLPForDevice.Add(deviceID, v);
        }
    }

    int GetMLPValue(int index)
    {
        int res = 0;
        foreach (string ID in MLPForDevice.Keys)
        {
            // Adds 0.5 before truncating so that float values round to the nearest int when
            // non-negative; for example, 2.9999 reads as 3.
            res += (int)(MLPForDevice[ID][index] + 0.5f);
        }
        return res;
    }

    public int MLPPlayed
    {
        get
        {
            return GetMLPValue(0);
        }
        set
        {
            // Like gold, the setter turns the target total into a delta against the sum over all
            // devices and applies it to this device's entry only.
            int delta = value - MLPPlayed;
            SetMLPData(0, delta);
        }
    }

    public int MLPWon
    {
        get
        {
            return GetMLPValue(1);
        }
        set
        {
            int delta = value - MLPWon;
            SetMLPData(1, delta);
        }
    }

    public int MLPHints
    {
        get
        {
            return GetMLPValue(2);
        }
        set
        {
            int delta = value - MLPHints;
            SetMLPData(2, delta);
        }
    }

    public DateTime lastLogin;
    public DateTime lastTweet;
    public DateTime lastFacebook;

    public void ResetScores()
    {
        Score_LeadsMadePerSession = 0;
        Score_MLPWonPerSession = 0;
        Score_QuotesSolvedPerSession = 0;
    }

    public bool AddGold(int delta)
    {
        // A zero change reports success without saving, logging or raising OnGoldChanged.
        if (delta == 0)
            return true;

        // Gains always pass; a spend passes only if the total stays at or above zero. For example,
        // 30 coins and delta -50 fails and opens the insufficient-coins dialog instead of saving.
        bool res = ((gold + delta >= 0) || delta > 0);
        if (res)
        {
            gold += delta;
            CloudManager.SaveGold();
            FlurryAgent.Instance.logEvent("Coins changed", new Dictionary<string, string> {{"amount", delta.ToString()}});
        }
        else
        {
            ShowInsufficientCoinsDialog();
        }
        return res;
    }

    public void ResaveGold()
    {
        // Merges the file-loaded m_gold into the FromFileSave entry by taking the larger value, so
        // repeated calls do not add the coins twice.
        if (goldForDevice.ContainsKey("FromFileSave"))
            goldForDevice["FromFileSave"] = Math.Max(m_gold, goldForDevice["FromFileSave"]);
        else
            goldForDevice.Add("FromFileSave", m_gold);
    }

    public void ResaveMLP()
    {
        // Adds the file-loaded counts to any existing FromFileSave vector rather than taking a
        // maximum.
        if (MLPForDevice.ContainsKey("FromFileSave"))
        {
            Vector3 vt = MLPForDevice["FromFileSave"];
            vt.x += m_MLPPlayed;
            vt.y += m_MLPWon;
            vt.z += m_MLPHints;
            MLPForDevice["FromFileSave"] = vt;
        } else
        {
            MLPForDevice.Add("FromFileSave", new Vector3(m_MLPPlayed, m_MLPWon, m_MLPHints));
        }
    }

    public void AddPack(int packID)
    {
        // The pack is added only when the spend succeeds; a failed AddGold has already shown the
        // insufficient-coins dialog.
        int price = DataManager.Instance.GetPackPrice(packID);
        if (AddGold(-price))
        {
            availablePacks.Add(packID);
            CloudManager.SavePacksBought();
            FlurryAgent.Instance.logEvent("Pack bought", new Dictionary<string, string> {{"price", price.ToString()}, {"packID", packID.ToString()}});
        }
    }

    public void AddPackForFree(int packID)
    {
        availablePacks.Add(packID);
        CloudManager.SavePacksBought();
    }

    public void AddGameState(int quoteID, GameState gs, DateTime date)
    {
        // Stores the state through the two-argument overload, which marks the quote in process,
        // then sets it to guessed and records the given solve date.
        AddGameState(quoteID, gs);
        levels[quoteID].LevelQuoteState = QuoteState.QuoteGuessed;
        solveDates[quoteID] = date;
    }

    public void AddGameState(int quoteID, GameState gs)
    {
        if (!levels.ContainsKey(quoteID))
        {
            levels[quoteID] = new LevelData(quoteID);
        }

        // An existing state object is updated in place by RecreateFromGameState rather than
        // replaced, so anything holding that object sees the new values.
        if (levels[quoteID].HasGameState)
        {
            levels[quoteID].LevelDataGameState.RecreateFromGameState(gs);
        }
        else
        {
            levels[quoteID].LevelDataGameState = gs;
        }

        levels[quoteID].LevelLeads = gs.leads;
        levels[quoteID].LevelTime = gs.time;
        // Storing any state resets the quote to in-process; the three-argument overload sets
        // guessed afterwards.
        levels[quoteID].LevelQuoteState = QuoteState.QuoteInProcess;
    }

    public GameState GetGameState(int quoteID)
    {
        if (!levels.ContainsKey(quoteID))
        {
            levels[quoteID] = new LevelData(quoteID);
        }
        if (levels[quoteID].LevelDataGameState == null)
        {
            // A missing state is created lazily from the quote data, with a seed drawn from a
            // generator seeded by the current time.
            System.Random rnd = new System.Random((int)DateTime.Now.Ticks); ;
            levels[quoteID].LevelDataGameState = new GameState(DataManager.Instance.GetQuote(quoteID), rnd.Next());
        }
        return levels[quoteID].LevelDataGameState;
    }

    public float GetQuoteTime(int quoteID)
    {
        // Unknown quotes and negative stored times read as zero.
        if (levels.ContainsKey(quoteID) && levels[quoteID].LevelTime >= 0)
            return levels[quoteID].LevelTime;
        return 0.0f;
    }

    public int GetQuoteLeads(int quoteID)
    {
        if (levels.ContainsKey(quoteID) && levels[quoteID].LevelLeads >= 0)
            return levels[quoteID].LevelLeads;
        return 0;
    }

    public DateTime GetQuoteSolvedDateTime(int quoteID)
    {
        if (solveDates.ContainsKey(quoteID)) return solveDates[quoteID];
        return DateTime.MinValue;
    }

    public QuoteState GetQuoteState(int quoteID)
    {
        // -1 yields QuoteIsNull, and ids without level data yield QuoteUnknown.
        if (quoteID == -1)
        {
            return QuoteState.QuoteIsNull;
        }
        if (levels.ContainsKey(quoteID))
        {
            return levels[quoteID].LevelQuoteState;
        }
        return QuoteState.QuoteUnknown;
    }
    public void MarkLevelAsProcess(int quoteID)
    {
        if (!levels.ContainsKey(quoteID))
        {
            return;
        }
        levels[quoteID].LevelQuoteState = QuoteState.QuoteInProcess;
    }

    public void MarkLevelAsSolved(int quoteID)
    {
        // Does nothing for unknown quotes or for quotes already guessed, so the first solve date
        // is kept.
        if (!levels.ContainsKey(quoteID) || levels[quoteID].LevelQuoteState == QuoteState.QuoteGuessed)
        {
            return;
        }
        levels[quoteID].LevelQuoteState = QuoteState.QuoteGuessed;
        solveDates[quoteID] = DateTime.Now;
    }

    public bool HasPreviousSolved(int levelID)
    {
        // Walks the current pack in order. It returns true on reaching levelID only if every
        // earlier quote is guessed, and false at the first unsolved quote before it, or when
        // levelID is not in the pack. For example, ids [5, 7, 9] with 5 guessed give true for 7.
        List<int> ids = DataManager.Instance.PackQuoteIDs(GameManager.currentPack);
        
        for (int i = 0; i < ids.Count; i++)
        {
            if (ids[i] != levelID)
            {
                if (GetQuoteState(ids[i]) != QuoteState.QuoteGuessed)
                    return false;
            } else
            {
                return true;
            }
        }
        return false;
    }

    void ShowInsufficientCoinsDialog()
    {
        // Sets the view state before showing the dialog; confirming pushes the shop screen, and
        // the other action does nothing.
        Interface.state = Interface.ViewState.InsufficientCoinsAlert;
        Interface.ShowDialog(Localization.Localize("INSUFFICIENT_COINS_MESSAGE"), delegate
                             {
            Interface.PushScreen(Interface.ViewState.ShopScreen);
        }, delegate
                             {
        });
    }

    //Statistics
    public int GetTotalHints(int hintIndex)
    {
        // Index 2 comes from the multiplayer hint total rather than from level states; any other
        // index sums that slot of m_hints across every stored state.
        if (hintIndex == 2)
        {
            return MLPHints;
        }

        int res = 0;
        foreach (int i in levels.Keys)
        {
            if (levels[i].LevelDataGameState != null)
                res += levels[i].LevelDataGameState.m_hints[hintIndex];
        }
        return res;
    }

    public int GetMaxHintsPerQuote()
    {
        int res = 0;
        foreach (int i in levels.Keys)
        {
            int hints = 0;
            // Quotes without a state count as zero hints.
            if (levels[i].LevelDataGameState != null)
            for (int j = 0; j < levels[i].LevelDataGameState.m_hints.Length; ++j )
            {
                hints += levels[i].LevelDataGameState.m_hints[j];
            }
            if (hints > res) res = hints;
        }
        return res;
    }

    public long GetTotalTime()
    {
        long res = 0L;
        foreach (int i in levels.Keys)
        {
            // Only guessed quotes that have a state count, and each time is truncated to a whole
            // number before adding.
            if (levels[i].LevelDataGameState != null && levels[i].LevelQuoteState == QuoteState.QuoteGuessed)
                res += (int)levels[i].LevelDataGameState.time;
        }
        return res;
    }

    public int GetTotalSolvedSinceTo(DateTime date1, DateTime date2)
    {
        int res = 0;
        foreach (int i in levels.Keys)
        {
            // Both date bounds are inclusive, and solveDates is read for every guessed level.
            if (levels[i].LevelQuoteState == QuoteState.QuoteGuessed)
                if (solveDates[i] >= date1 && solveDates[i] <= date2) res++;
        }
        return res;
    }
    public int GetTotalSolvedWithNoHintsSinceTo(DateTime date1, DateTime date2)
    {
        int res = 0;
        foreach (int i in levels.Keys)
        {
            if (
            levels[i].LevelQuoteState == QuoteState.QuoteGuessed && 
            (solveDates[i] >= date1 && solveDates[i] <= date2) &&
            (levels[i].LevelDataGameState != null && levels[i].LevelDataGameState.totalhints == 0)
            ) res++;
        }
        return res;
    }

    public long GetTotalSolvedTime()
    {
        long res = 0L;
        foreach (int i in levels.Keys)
        {
            if (levels[i].LevelDataGameState != null && levels[i].LevelQuoteState == QuoteState.QuoteGuessed)
                res += (int)levels[i].LevelDataGameState.time;
        }
        return res;
    }

    public int GetSolvedCountWithNoHints()
    {
        int res = 0;
        foreach (int i in levels.Keys)
        {
            if (levels[i].LevelQuoteState == QuoteState.QuoteGuessed && levels[i].LevelDataGameState != null && levels[i].LevelDataGameState.totalhints == 0)
                res++;
        }
        return res;
    }

    public int GetSolvedCount()
	{
		int res = 0;
        foreach (int i in levels.Keys)
        {
            if (levels[i].LevelQuoteState == QuoteState.QuoteGuessed)
                res++;
        }
        return res;
	}

    public int GetSolvedPacksCount()
    {
        int res = 0;
        List <int> packIDs = DataManager.Instance.PacksIDs;
        foreach (int i in packIDs)
        {
            if (PackSolved(i)) res++;
        }
        return res;
    }

    public int GetMaxSolvedCountInPeriod(int minutes)
    {
        int res = 0;
        foreach (int i in solveDates.Keys)
        {
            // Uses each solve date as a window start and counts the no-hint solves up to minutes
            // later. For example, no-hint solves at 10:00, 10:03 and 10:20 with minutes 5 give 2.
            int cur = GetTotalSolvedWithNoHintsSinceTo(solveDates[i], solveDates[i].AddMinutes(minutes));
            if (cur > res) res = cur;
        }
        return res;
    }

    public float GetMinSolveTime()
    {
        // Returns float.MaxValue when no quote is guessed.
        float res = float.MaxValue;
        foreach (int i in levels.Keys)
        {
            if (levels[i].LevelQuoteState != QuoteState.QuoteGuessed) continue;
            {
                if (res > levels[i].LevelTime) res = levels[i].LevelTime;
            }
        }
        return res;
    }

    public float GetMaxSolveTime()
    {
        float res = 0.0f;
        foreach (int i in levels.Keys)
        {
            if (levels[i].LevelQuoteState != QuoteState.QuoteGuessed) continue;
            {
                if (res < levels[i].LevelTime) res = levels[i].LevelTime;
            }
        }
        return res;
    }

    public int GetMaxSolveLeads()
    {
        int res = 0;
        foreach (int i in levels.Keys)
        {
            if (levels[i].LevelQuoteState != QuoteState.QuoteGuessed) continue;
            {
                if (res < levels[i].LevelLeads) res = levels[i].LevelLeads;
            }
        }
        return res;
    }
    
    public DateTime lastGameWon
    {
        get
        {
            // Returns DateTime.MinValue when nothing has been solved.
            DateTime res = DateTime.MinValue;
            foreach (DateTime d in solveDates.Values)
            {
                if (d > res) res = d;
            }
            return res;
        }
    }

    public int GetSolvedCount(List<int> qIDs)
    {
        int res = 0;
        foreach (int i in qIDs)
        {
            if (levels.ContainsKey(i) && levels[i].LevelQuoteState == QuoteState.QuoteGuessed)
                res++;
        }
        return res;
    }

    public bool PackSolved(int packID)
    {
        List<int> qIDs = DataManager.Instance.PackQuoteIDs(packID);
        // Counts are compared as floats; a pack is solved when every quote id in it is guessed,
        // which is also true for an empty pack.
        float count = qIDs.Count;
        float solved = WTQPlayer.Instance.GetSolvedCount(qIDs);
        return count == solved;
    }

    public float PackSolvedProgress(int packID)
    {
        List<int> qIDs = DataManager.Instance.PackQuoteIDs(packID);
        float count = qIDs.Count;
        float solved = WTQPlayer.Instance.GetSolvedCount(qIDs);
        // For example, 3 of 12 solved gives 0.25; Clamp01 keeps the result between 0 and 1.
        return Mathf.Clamp01(solved / count);
    }

    public string PlayerDirectoryPath
    {
        get
        {
            return Application.persistentDataPath + Path.DirectorySeparatorChar + playerID;
        }
    }

    public string DeviceDirectoryPath
    {
        get
        {
            return Application.persistentDataPath + Path.DirectorySeparatorChar + deviceID;
        }
    }

    public bool LoadPlayerFromFile()
    {
        string playerPath = PlayerDirectoryPath;
        string filePath = playerPath + Path.DirectorySeparatorChar + "data";

        // With no data file, a device-named directory is renamed to the player directory if the
        // player directory is absent, and the file is checked again. Otherwise the player
        // directory is created and false is returned.
        if (!File.Exists(filePath))
        {
            if (Directory.Exists(DeviceDirectoryPath) && !Directory.Exists(PlayerDirectoryPath))
            {
                Directory.Move(DeviceDirectoryPath, PlayerDirectoryPath);
                if (!File.Exists(filePath))
                    return false;
            }
            else
            {
                Directory.CreateDirectory(playerPath);
                return false;
            }
        }

        var reader = new BinaryReader(File.Open(filePath, FileMode.Open));
        
        try
        {
            // Version 1 is read in this exact order: gold, quote ids, id and date-string pairs,
            // pack ids, three multiplayer counts, the rated flag, tweet and post counts with their
            // dates, the login streaks, and the last login. Any other version is logged and still
            // returns true.
            short version = reader.ReadInt16();
            switch (version)
            {
                case 1:
                    {
                        levels.Clear();
                        solveDates.Clear();
                        availablePacks.Clear();

                        // Gold goes into m_gold, not goldForDevice; ResaveGold moves it over.
                        m_gold = reader.ReadInt32();

                        int n = reader.ReadInt32();
                        for (int i = 0; i < n; ++i)
                        {
                            int quoteID = reader.ReadInt32();
                            // Quote entries are recreated without game states or times.
                            levels[quoteID] = new LevelData(quoteID);
                        }

                        n = reader.ReadInt32();
                        for (int i = 0; i < n; ++i)
                        {
                            int quoteID = reader.ReadInt32();
                            string dateStr = reader.ReadString();
                            solveDates[quoteID] = DateTime.Parse(dateStr);
                        }

                        n = reader.ReadInt32();
                        availablePacks = new HashSet<int>();
                        for (int i = 0; i < n; ++i)
                        {
                            availablePacks.Add(reader.ReadInt32());
                        }

						m_MLPPlayed = reader.ReadInt32();
						m_MLPWon = reader.ReadInt32();
						m_MLPHints = reader.ReadInt32();

						rated = reader.ReadBoolean();
						tweets = reader.ReadInt32();
						string tweetTime = reader.ReadString();
						lastTweet = DateTime.Parse(tweetTime);

						fbposts = reader.ReadInt32();
						lastFacebook = DateTime.Parse(reader.ReadString());

						loginStreak = reader.ReadInt32();
						maxLoginStreak = reader.ReadInt32();
						lastLogin = DateTime.Parse(reader.ReadString());
                        break;
                    }
                default:
					Debug.Log("Unknown player data format");
					break;
				}
        }
        catch(Exception e)
        {
            // The reader is closed before the delete so the file handle is released. Any read or
            // parse error drops the data file and returns false.
            reader.Close();
            File.Delete(filePath);
            Debug.Log(e.Message);
            return false;
        }
        reader.Close();
        return true;
    }

    public void SavePlayerToPrefs()
    {
        CloudManager.SaveGold();
        CloudManager.SaveMLP();
        CloudManager.SavePacksBought();
        CloudManager.SaveSocialData();
        // -1 saves the quotes for every pack.
        SavePlayerQuotesToPrefs(-1);
    }

    public void LoadPlayerFromLocal()
    {
        CloudManager.LoadGold();
        CloudManager.LoadMLPStats();
        CloudManager.LoadPacksBought();
        CloudManager.LoadSocialData();
        LoadPlayerQuotesFromPrefs(-1);
    }

	public bool rated;

    public void SavePlayerQuotesToPrefs(int pack_id)
    {
        // Before saving, the running game's state is synced unless its quote has an unfinished
        // tutorial. That quote's time and leads are then copied from its state into the level
        // data.
        if (GameManager.Instance.gameState != null && GameManager.Instance.gameState.StateToSync != null)
        {
            int curQuoteID = GameManager.Instance.gameState.quoteID;
            if (TutorialManager.Instance.GetTutorialByQuote(curQuoteID) == null ||
                TutorialManager.Instance.GetTutorialByQuote(curQuoteID).state == CommandState.Finished)
                GameManager.Instance.SyncGameState();
            levels[curQuoteID].LevelTime = levels[curQuoteID].LevelDataGameState.time;
            levels[curQuoteID].LevelLeads = levels[curQuoteID].LevelDataGameState.leads;
        }

        // -1 means every pack id from DataManager; any other value saves that one pack.
        if (pack_id == -1)
        {
            foreach (int key in DataManager.Instance.PacksIDs)
            {
                CloudManager.SaveQuotesForPack(key);
            }
        } else
        {
            CloudManager.SaveQuotesForPack(pack_id);
        }
    }

    public void LoadPlayerQuotesFromPrefs(int pack_id)
    {
        if (pack_id == -1)
        {
            foreach (int key in DataManager.Instance.PacksIDs)
            {
                CloudManager.LoadQuotesForPack(key);
            }
        } else
        {
            CloudManager.LoadQuotesForPack(pack_id);
        }
    }
}
