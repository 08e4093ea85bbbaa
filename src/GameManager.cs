/*
 * Runs one puzzle session, single-player or multiplayer, on top of a GameState. It loads a quote,
 * turns key presses and long presses into glyph select, swap and fix actions, sells hints, and
 * pays gold when a quote is solved or a match ends. GameInit subscribes to the new state's glyph
 * and hint events and re-raises them through this class's own events. Solving goes from
 * CheckSolved to GameManagerGameSolved, which pays by time in single-player or ends the match
 * through GameOver. GameOver sends a finish packet, leaves the match and settles through
 * MLPGameFinishedCallback. Payout amounts come from DataManager's static fields.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Evrerel;

public sealed class GameManager {
    public delegate void GlyphStateChangedEvent();
    public event GlyphStateChangedEvent OnGlyphStateChanged;
    public delegate void GameSolvedEvent();
    public event GameSolvedEvent OnGameSolved;
    public delegate void MultiplayerGameFinishedEvent();
    public event MultiplayerGameFinishedEvent OnMLPGameFinished;
    public delegate void HintActivateEvent(int hintType);
    public event HintActivateEvent OnHintActivate;
    public delegate void HintDeactivateEvent();
    public event HintDeactivateEvent OnHintDeactivate;

    /// <summary>
    /// A new GameState object is assigned on each load; the previous one keeps this manager's event
    /// handlers.
    /// </summary>
    public GameState gameState;
    private GCHandle _handle;
    private bool m_multiplayer = false;
    public MLPGameState mlpState;

    /// <summary>
    /// Lists the payouts of the current game, one entry for each AddGold call that pays the player.
    /// GameInit clears it.
    /// </summary>
    public List<CoinsAdd> coinsearned;

    private string hintString;
    private string hintOriginString;
    private char swappingKey = '0';

    /// <summary>
    /// Holds this instance with a GC handle that is never freed, so the singleton lives for the
    /// whole program.
    /// </summary>
    GameManager()
    {
        coinsearned = new List<CoinsAdd>();
        _handle = GCHandle.Alloc(this, GCHandleType.Normal);
    }

    /// <summary>
    /// The tutorial checks, analytics events and the pack bonus read these static values, not
    /// curGameQuoteID.
    /// </summary>
    public static int currentPack = 0;
    public static int currentQuote = 0;

    static readonly GameManager instance = new GameManager();

    public static GameManager Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Stays -1 until the first quote is loaded.
    /// </summary>
    public int curGameQuoteID = -1;

    public bool multiplayer
    {
        get
        {
            return m_multiplayer;
        }
    }

    public bool MLPWon
    {
        get
        {
            // Three end states count as a win: the opponent disconnected, the opponent resigned,
            // or this side solved.
            return (mlpState == MLPGameState.WinByDisconnected || mlpState == MLPGameState.WinByResigned || mlpState == MLPGameState.WinBySolve);
        }
    }

    public bool MLPFinished
    {
        get
        {
            // Any state other than Playing counts as finished. Single-player games stay in Playing
            // because GameInit sets it.
            return !(mlpState == MLPGameState.Playing);
        }
    }

    public bool GameFinished
    {
        get
        {
            // In single-player only QuoteSolved can end the game, because mlpState stays Playing.
            return this.QuoteSolved || this.MLPFinished;
        }
    }

    public void LoadQuoteToSinglePlayerGame(int gameQuoteID)
    {
        //Fresh start
        gameState = WTQPlayer.Instance.GetGameState(gameQuoteID).Clone();
        // This must follow the gameState assignment, because GameInit subscribes to the new state.
        GameInit(gameQuoteID, false);
        // Only a quote in the NoState or New state is marked as in progress, so replaying a solved
        // quote keeps its solved mark.
        if (WTQPlayer.Instance.GetQuoteState(gameQuoteID) == QuoteState.QuoteNoState
            || WTQPlayer.Instance.GetQuoteState(gameQuoteID) == QuoteState.QuoteNew)
        {
            WTQPlayer.Instance.MarkLevelAsProcess(gameQuoteID);
        }
    }

    public void LoadQuoteToMultiplayerGame(int gameQuoteID, int seed)
    {
        // Builds a fresh state from the quote and the seed, with no saved progress.
        gameState = new GameState(DataManager.Instance.GetQuote(gameQuoteID), seed);
        GameInit(gameQuoteID, true);
        // A match counts as played when it is loaded, before any result.
        WTQPlayer.Instance.MLPPlayed++;
        CloudManager.SaveMLP();
        AchievementsManager.CheckAchievementsOnMLPStart();
    }

    void GameInit(int quoteID, bool multiplayer)
    {
        coinsearned.Clear();
        m_multiplayer = multiplayer;
        // Resets the match state to Playing, so the finish guard in MLPGameFinishedCallback
        // accepts the next result.
        mlpState = MLPGameState.Playing;
        curGameQuoteID = quoteID;
        gameState.OnGlyphStateChanged += GlyphStateChanged;
        gameState.OnHintStateChanged += HintUpdate;
    }

    void GlyphStateChanged()
    {
        if (OnGlyphStateChanged != null)
        {
            OnGlyphStateChanged();
        }
    }

    /// <summary>
    /// Payouts run before the glyphs are updated to their solved look. A call while unsolved does
    /// nothing.
    /// </summary>
    public void CheckSolved()
    {
        if (this.QuoteSolved)
        {
            GameManagerGameSolved();
            this.gameState.UpdateGlyphsOnSolved();
        }
    }

    /// <summary>
    /// Answers a hint request by sending this side's current quote and origin strings.
    /// </summary>
    public void OnHintRequest()
    {
        ResponceHint(quoteString, originString);
    }

    /// <summary>
    /// Stores the received strings and sets hint state 3, which switches quoteString and
    /// originString over to them.
    /// </summary>
    public void OnHintResponce(string hint, string hintOrigin)
    {
        hintString = hint;
        hintOriginString = hintOrigin;
        gameState.IsHintState = 3;
    }

    public void OnHintClose()
    {
    }

    public void Resign()
    {
        // Resigning reports LoseByResigned to the opponent and records it locally; no gold is
        // paid for it.
        GameOver((int)MLPGameState.LoseByResigned);
        FlurryAgent.Instance.logEvent("Resign", new Dictionary<string, string>()
		{
			{"game time", this.timer().ToString()},
			{"leads", leadCount.ToString()},
			{"solvedcount", gameState.CorrectCharsForFlurry.ToString()},
			{"levelID", currentQuote.ToString()}
		});
    }

    void GameOver(int gameOverState)
    {
        Debug.Log("GameOver with state: " + gameOverState);
        // The finish packet is sent and the match left before local settlement, and settlement
        // uses the same state code.
        GameCenterManager.Instance.SendMessageWithDictionary(new Dictionary<string, object>() {
			{ "type", PacketType.PacketGameFinished },
			{ "game_state_code", gameOverState }
		});
        GameCenterManager.Instance.LeaveMultiplayer();
        MLPGameFinishedCallback(gameOverState);
    }

    void ResponceHint(string quoteString, string originString)
    {
        Debug.Log("ResponceHint: " + quoteString + " / " + originString);
        GameCenterManager.Instance.SendMessageWithDictionary(new Dictionary<string, object>() {
			{ "type", PacketType.PacketHintResponce },
			{ "hintstring", quoteString },
			{ "hintoriginstring", originString }
		});
    }

    public void SyncGameState()
    {
        gameState.Sync();
    }

    public bool QuoteSolved
    {
        get
        {
            // While the quote has a tutorial that is not Finished, the quote never counts as
            // solved, whatever the glyphs show.
            Tutorial tut = TutorialManager.Instance.GetTutorialByQuote(curGameQuoteID);
            if (tut != null) {
                if (tut.state != CommandState.Finished) {
                    return false;
                }
            }
            return this.gameState.solved;
        }
    }

    public void MLPGameFinishedCallback(int MLPGameStateCode)
    {
        // Only the first finish state counts, so gold is paid at most once per match.
        if (this.MLPFinished)
        {
            return;
        }
        mlpState = (MLPGameState)MLPGameStateCode;
        Debug.Log("MLPGameFinishedCallback state = " + mlpState);
        FlurryAgent.Instance.logEvent("MultiplayerGameOver", new Dictionary<string, string>()
		{
			{"won", mlpState.ToString()},
			{"game time", this.timer().ToString()},
			{"leads", leadCount.ToString()},
			{"solvedcount", gameState.CorrectCharsForFlurry.ToString()},
			{"levelID", currentQuote.ToString()}
		});
        if (MLPWon)
        {
            // A solve win pays winMultiplayerBySolveGold, and a disconnect or resign win pays
            // winMultiplayerByResignGold. With the static defaults these are 10 and 5.
            int wonResult = 0;
            if (mlpState == MLPGameState.WinBySolve)
            {
                wonResult = DataManager.winMultiplayerBySolveGold;
            }
            else
            {
                wonResult = DataManager.winMultiplayerByResignGold;
            }

            coinsearned.Add(new CoinsAdd(wonResult, Localization.Localize("ADD_COINS_GAME_WON")));
            WTQPlayer.Instance.AddGold(wonResult);
            WTQPlayer.Instance.MLPWon++;
            CloudManager.SaveMLP();
			WTQPlayer.Instance.Score_MLPWonPerSession++;
			LeaderboardsManager.UpdateMLPLeaderboard();
        }
        else if (mlpState == MLPGameState.LoseBySolve)
        {
            coinsearned.Add(new CoinsAdd(DataManager.loseMultiplayerGold, Localization.Localize("ADD_COINS_GAME_LOST")));
            WTQPlayer.Instance.AddGold(DataManager.loseMultiplayerGold);
        }
        AchievementsManager.CheckAchievementsOnMLPEnd();
        if (OnMLPGameFinished != null)
        {
            OnMLPGameFinished();
        }
    }

    void GameManagerGameSolved()
    {
        // The daily bonus, the solved mark and the save happen only when StateToSync is set.
        if (this.gameState.StateToSync != null)
        {
            this.gameState.MakeAllCorrectSubstitutes();
            // Compares the calendar date, so the same day in another year gives the daily bonus.
            if (WTQPlayer.Instance.lastGameWon.Date != DateTime.Now.Date)
            {
                coinsearned.Add(new CoinsAdd(DataManager.dailyGold, Localization.Localize("ADD_COINS_DAILY")));
                WTQPlayer.Instance.AddGold(DataManager.dailyGold);
            }
            WTQPlayer.Instance.MarkLevelAsSolved(curGameQuoteID);
            WTQPlayer.Instance.SavePlayerQuotesToPrefs(currentPack);
        }
        FlurryAgent.Instance.logEvent("GameSolved", new Dictionary<string, string>()
		{
			{"game time", this.timer().ToString()},
			{"leads", leadCount.ToString()},
			{"solvedcount", gameState.CorrectCharsForFlurry.ToString()},
			{"levelID", currentQuote.ToString()}
		});
        // The event is logged a second time with a packID derived from the quote ID; for example,
        // quote 2015 gives pack 2.
        FlurryAgent.Instance.logEvent("GameSolved", new Dictionary<string, string>()
		{
			{"game time", this.timer().ToString()},
			{"leads", leadCount.ToString()},
			{"solvedcount", gameState.CorrectCharsForFlurry.ToString()},
			{"levelID", currentQuote.ToString()},
			{"packID", (currentQuote/1000).ToString()}
		});
        if (!m_multiplayer)
        {

            // A pack completion bonus is paid before the time-based reward.
            if (WTQPlayer.Instance.PackSolved(currentPack))
            {
                coinsearned.Add(new CoinsAdd(DataManager.winPackGold, Localization.Localize("ADD_COINS_PACK")));
                WTQPlayer.Instance.AddGold(DataManager.winPackGold);
            }

            int goldToWin = 0;
            string locText = "";
            // With goldTime 90 and silverTime 300, a 120-second solve pays winGoldMed (5 by
            // default), and 301 seconds pays winGoldSmall. The bounds are inclusive.
            if (timer() <= DataManager.goldTime)
            {
                goldToWin = DataManager.winGoldBig;
                locText = "ADD_COINS_SOLVED_BIG";
            }
            else if (timer() <= DataManager.silverTime)
            {
                goldToWin = DataManager.winGoldMed;
                locText = "ADD_COINS_SOLVED_MEDIUM";
            }
            else
            {
                goldToWin = DataManager.winGoldSmall;
                locText = "ADD_COINS_SOLVED_SMALL";
            }
            coinsearned.Add(new CoinsAdd(goldToWin,  Localization.Localize(locText)));
            WTQPlayer.Instance.AddGold(goldToWin);

            // OnGameSolved is raised only in single-player; a multiplayer solve ends through
            // GameOver and OnMLPGameFinished.
            if (OnGameSolved != null)
            {
                OnGameSolved();
            }

            if (DataManager.Instance.IsTutorialPack(currentPack))
            {
                AchievementsManager.CheckTrainingAchievementsOnSolve();
            }
            AchievementsManager.CheckAchievementsOnSolve();
			WTQPlayer.Instance.Score_QuotesSolvedPerSession++;
			LeaderboardsManager.UpdateSolvedLeaderboard();
        }
        else
        {
            // A multiplayer solve pays through MLPGameFinishedCallback rather than the
            // single-player rewards above.
            GameOver((int)MLPGameState.WinBySolve);
        }
    }

    void HintUpdate(int state)
    {
        // State 0 hides the hint; any other value activates that hint type.
        if (state == 0)
        {
            if (OnHintDeactivate != null)
            {
                OnHintDeactivate();
            }
        }
        if (state != 0)
        {
            if (OnHintActivate != null)
            {
                OnHintActivate(state);
            }
        }
    }

    public void CloseHint()
    {
        // Resets the hint state locally and tells the other side that the hint was closed.
        gameState.IsHintState = 0;
        UnityEngine.Debug.Log("Close hint");
        GameCenterManager.Instance.SendMessageWithDictionary(new Dictionary<string, object>() {
			{ "type", PacketType.PacketHintClose }
		});

    }

    public void keyPressed(char key)
    {
        // While the current quote has a tutorial, a key counts only if the tutorial accepts the
        // action "<key>_key pressed"; for example, key 'a' gives "a_key pressed".
        Tutorial tut = TutorialManager.Instance.GetTutorialByQuote(currentQuote);
        if (tut != null) {
            if (!tut.ActionCheck(key + "_key pressed")) {
                return;
            }
        }
        // In any hint state, a key solves its glyph directly unless that glyph is already solved.
        if (gameState.IsHintState != 0)
        {
            if (gameState.keyState(key) == Glyph.GlyphState.Solved)
            {
                return;
            }
            SoundManager.Instance.PlayFix();
            gameState.SolveGlyph(key);
        }
            else if (!gameState.hasKeySelected)
            {
                // With nothing selected, a key selects its glyph; fixed and solved glyphs cannot
                // be selected.
                if (gameState.keyState(key) == Glyph.GlyphState.Fixed || gameState.keyState(key) == Glyph.GlyphState.Solved)
                {
                    return;
                }
                SoundManager.Instance.PlaySelect();
                gameState.SelectGlyph(key);
            }
            else if (gameState.keySelected == key)
            {
                // Pressing the selected key again deselects it.
                SoundManager.Instance.PlayDeselect();
                gameState.DeselectGlyph(key);
            }
            else if (gameState.keyState(key) == Glyph.GlyphState.Default)
            {
                // Another key swaps with the selection only if its glyph is Default; otherwise the
                // press is ignored.
                SoundManager.Instance.PlaySwap();
                gameState.SwapGlyph(gameState.keySelected, key);
                gameState.DeselectGlyph(gameState.keySelected);
            }
    }

    public bool MakeHint(int hintNumber)
    {
        // The character '0' means no key is selected.
        if (gameState.keySelected != '0')
        {
            gameState.DeselectGlyph(gameState.keySelected);
        }

        int goldNeeded = 0;

        goldNeeded = gameState.GetHintPrice(hintNumber);

        // AddGold receives a negative amount; a false result ends the hint with no charge and no
        // effect other than the deselect above.
        bool result = WTQPlayer.Instance.AddGold(-goldNeeded);

        if (!result)
        {
            return false;
        }

        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("price", goldNeeded.ToString());
        for (int i = 0; i < gameState.m_hints.Length; i++)
        {
            dict.Add("used " + (i + 1), gameState.m_hints[i].ToString());
        }
        dict.Add("game time", this.timer().ToString());
        dict.Add("leads", leadCount.ToString());
        dict.Add("solvedcount", gameState.CorrectCharsForFlurry.ToString());
        dict.Add("levelID", currentQuote.ToString());
        // The event name encodes the hint number and whether it was free; for example, hint 2 at
        // price 0 gives "Hint 2 free".
        FlurryAgent.Instance.logEvent("Hint " + hintNumber.ToString() + ((goldNeeded == 0) ? " free" : " payed"), dict);
        // Hint 3 is fulfilled by the other side, so the hint state is set later by OnHintResponce.
        // Hints 1 and 2 take effect at once.
        if (hintNumber == 3)
        {
            WTQPlayer.Instance.MLPHints++;
            CloudManager.SaveMLP();
            RequestHint();
        }
        else
        {
            // hintNumber must be 1 or 2 here, since it indexes m_hints at hintNumber - 1.
            gameState.SetUsedHint(hintNumber - 1, gameState.m_hints[hintNumber - 1] + 1);
            gameState.IsHintState = hintNumber;
        }
        AchievementsManager.CheckAchievementsOnHint();
        return true;
    }

    void RequestHint()
    {
        GameCenterManager.Instance.SendMessageWithDictionary(new Dictionary<string, object>() {
			{ "type", PacketType.PacketHintRequest }
		});
    }

    public void FixUnfix(char keyToFix)
    {
        // The tutorial gate uses the action "<key>_key longpress".
        Tutorial tut = TutorialManager.Instance.GetTutorialByQuote(currentQuote);
        if (tut != null) {
            if (!tut.ActionCheck(keyToFix + "_key longpress")) {
                return;
            }
        }
        Glyph.GlyphState glyphState = gameState.keyState(keyToFix);
        // A long press fixes a Default or Selected glyph and unfixes a Fixed one; solved glyphs
        // are left alone.
        if (glyphState == Glyph.GlyphState.Default || glyphState == Glyph.GlyphState.Selected)
        {
            SoundManager.Instance.PlayFix();
            gameState.FixGlyph(keyToFix);
        }
        else if (glyphState == Glyph.GlyphState.Fixed)
        {
            SoundManager.Instance.PlayUnfix();
            gameState.UnFixGlyph(keyToFix);
        }
    }

    public bool hasSelectedChar
    {
        get
        {
            return gameState.hasKeySelected;
        }
    }

    public bool hasSwappingChar
    {
        get
        {
            return gameState.hasKeySelected && swappingKey != '0';
        }
    }

    public char selectedChar
    {
        get
        {
            return gameState.keySelected;
        }
    }

    public char swappingChar
    {
        get
        {
            return this.swappingKey;
        }
    }

    public string quoteString
    {
        get
        {
            // Hint state 3 shows the strings received from the other side instead of this game's
            // own.
            if (gameState.IsHintState == 3)
            {
                return hintString;
            }
            return gameState.quoteString;
        }
    }
    public string originString
    {
        get
        {
            if (gameState.IsHintState == 3)
            {
                return hintOriginString;
            }
            return gameState.originString;
        }
    }

    public int hintState
    {
        get
        {
            return gameState.IsHintState;
        }
    }

    public Glyph.GlyphState glyphState(char glyph)
    {
        return gameState.keyState(glyph);
    }

    public int leadCount
    {
        get
        {
            return gameState.leads;
        }
    }

    public void AdvanceTime(float delta)
    {
        // The clock stops once the game is finished, so the timer keeps the solve time used for
        // payouts.
        if (!GameFinished)
        {
            gameState.AdvanceTime(delta);
        }
    }

    public int timer()
    {
        // Truncates the elapsed seconds; for example, 90.9 becomes 90, which still reaches the
        // gold tier.
        return ((int)gameState.time);
    }

    public string layout
    {
        get
        {
            PlayerPrefs.Save();
            if (gameState.quoteLang != null && gameState.quoteLang.Equals("ru"))
            {
                // A missing keyboardLayout key reads as 0, which selects the standard layout; any
                // other value selects the "_alph" variant. Languages other than ru and en get an
                // empty string.
                if (PlayerPrefs.GetInt("keyboardLayout") == 0)
                {
                    return "ru";
                }
                else
                {
                    return "ru_alph";
                }
            }
            else if (gameState.quoteLang != null && gameState.quoteLang.Equals("en"))
            {

                if (PlayerPrefs.GetInt("keyboardLayout") == 0)
                {
                    return "en";
                }
                else
                {
                    return "en_alph";
                }
            }
            return string.Empty;
        }
    }
}
