/*
 * Keeps game progress as Base64 strings in PlayerPrefs under short keys and, on Android, mirrors
 * each one to a Google Play Games saved game whose filename is that same key. Each Save wrapper
 * serializes player state into a data object, stores the bytes locally, then opens the matching
 * cloud file; OnSavedGameOpenedWrite reads the pref back and commits it. LoadSavedGames reads
 * every cloud save and hands its bytes to UpdateValueForKey. That method merges the cloud copy
 * with local state, applies the result, and saves it again, which starts a fresh cloud write.
 * Write conflicts go through the same merge.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using System.Runtime.InteropServices;

public class CloudManager {

    /// <summary>
    /// These strings are both the PlayerPrefs keys and the cloud save filenames, so changing one
    /// orphans data already stored under the old name.
    /// </summary>
    public static string GoldKey = "G";
    public static string MLPKey = "M";
    public static string SocialKey = "S";
    public static string PacksBoughtKey = "PB";
    /// <summary>
    /// Prefix only; the full key appends the pack id, so pack 7 is stored as "PQ_7".
    /// </summary>
    public static string PackQuotesKey = "PQ_";

    /// <summary>
    /// Created once when the type initializes; the static helpers reach the Play Games callbacks
    /// through it.
    /// </summary>
    static private readonly CloudManager instance = new CloudManager();

    static public CloudManager Instance
    {
        get {
            return instance;
        }
    }

    /// <summary>
    /// Only a stored 1 counts as merged; a missing key reads as 0 and any other value also returns
    /// false.
    /// </summary>
    public static bool IsGoldMerged() {
        int gold_merged = PlayerPrefs.GetInt ("GoldMerged",0);
        if (gold_merged == 1) {
            return true;
        }
        return false;
    }


    /// <summary>
    /// Called after a cloud gold copy has been merged into local state.
    /// </summary>
    public static void SetGoldMerged() {
        PlayerPrefs.SetInt ("GoldMerged", 1);
        PlayerPrefs.Save ();
    }


    public static void CleanPrefs() {
    }


    public CloudManager() {
        Debug.Log ("CloudManager configured");
    }

    /// <summary>
    /// Results arrive asynchronously in OnSavedGamesLoaded; a failed fetch is ignored there.
    /// </summary>
    public void LoadSavedGames() {
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        savedGameClient.FetchAllSavedGames(DataSource.ReadCacheOrNetwork, OnSavedGamesLoaded);
    }

    public void OnSavedGamesLoaded(SavedGameRequestStatus status, List<ISavedGameMetadata> gamesList) {
        if (status == SavedGameRequestStatus.Success) {
            ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
            foreach (ISavedGameMetadata game in gamesList) {

                // Each save is opened separately, and UseUnmerged lets the library settle
                // conflicts on open. The lambda captures the current game so its filename can be
                // logged if that save fails.
                savedGameClient.OpenWithAutomaticConflictResolution(game.Filename, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseUnmerged, 
                    (openStatus, openedGame) => {
                        if( openStatus == SavedGameRequestStatus.Success) {
                            LoadGameData(openedGame);
                        }
                        else {
                            Debug.Log("Failed to read: " + game.Filename);
                        }
                    }
                );
            }
        }
    }



    /// <summary>
    /// Base64 lets arbitrary bytes fit in a string pref. The pref must be saved before the cloud
    /// open, because the write callback reads the value back from PlayerPrefs rather than receiving
    /// these bytes.
    /// </summary>
    public static void SaveByteArrayForKey(string key, byte[] valBytes) {
        PlayerPrefs.SetString (key, Convert.ToBase64String(valBytes));
        PlayerPrefs.Save ();
        // On other platforms the data stays local only.
        if (Application.platform == RuntimePlatform.Android) {
            Instance.OpenSavedGameToWrite (key);
        }
    }

    /// <summary>
    /// A missing key returns an empty string, so an absent or empty pref gives null; a malformed
    /// string makes FromBase64String throw FormatException.
    /// </summary>
    public static byte[] LoadByteArrayForKey(string key) {

        string valString = PlayerPrefs.GetString (key);

        if (String.IsNullOrEmpty (valString)) {
            return null;
        }
        byte[] bptr = Convert.FromBase64String (valString);
        return bptr;
    }
    
    // High level wrappers
    
    public static void SaveGold() {
        GoldData data = new GoldData ();
        data.FromPlayer ();
        byte[] bytes = data.GetBytes ();
        CloudManager.SaveByteArrayForKey (CloudManager.GoldKey, bytes);
    }
    
    public static void SaveMLP() {
        MLPData data = new MLPData ();
        data.FromPlayer ();
        byte[] bytes = data.GetBytes ();
        CloudManager.SaveByteArrayForKey (CloudManager.MLPKey, bytes);
    }
    
    public static void SaveSocialData() {
        SocialData data = new SocialData ();
        data.FromPlayer ();
        byte[] bytes = data.GetBytes ();
        CloudManager.SaveByteArrayForKey (CloudManager.SocialKey, bytes);
    }
    
    public static void SavePacksBought() {
        PacksBoughtData data = new PacksBoughtData ();
        data.FromPlayer ();
        byte[] bytes = data.GetBytes ();
        CloudManager.SaveByteArrayForKey (CloudManager.PacksBoughtKey, bytes);
    }
    
    public static void SaveQuotesForPack(int packID) {
        PackQuotesData data = new PackQuotesData ();
        data.FromPlayer (packID);
        byte[] bytes = data.GetBytes ();
        // The pack id becomes part of the key, so each pack has its own pref and cloud file.
        CloudManager.SaveByteArrayForKey (CloudManager.PackQuotesKey+packID, bytes);
    }
    
    
    public static void LoadGold () {
        GoldData data = new GoldData ();
        byte[] bptr = CloudManager.LoadByteArrayForKey (CloudManager.GoldKey);
        // With no stored data the player state is left as it is.
        if (bptr == null) {
            Debug.Log ("LoadGold: GoldData is null");
            return;
        }
        data.LoadBytes (bptr);
        data.ToPlayer ();
    }
    
    public static void LoadMLPStats () {
        MLPData data = new MLPData ();
        byte[] bptr = CloudManager.LoadByteArrayForKey (CloudManager.MLPKey);
        if (bptr == null) {
            return ;
        }
        data.LoadBytes (bptr);
        data.ToPlayer ();
    }
    
    public static void LoadSocialData () {
        SocialData data = new SocialData ();
        byte[] bptr = CloudManager.LoadByteArrayForKey (CloudManager.SocialKey);
        if (bptr == null) {
            return ;
        }
        data.LoadBytes (bptr);
        data.ToPlayer ();
    }
    
    public static void LoadPacksBought () {
        PacksBoughtData data = new PacksBoughtData ();
        byte[] bptr = CloudManager.LoadByteArrayForKey (CloudManager.PacksBoughtKey);
        if (bptr == null) {
            return ;
        }
        data.LoadBytes (bptr);
        data.ToPlayer ();
    }
    
    public static void LoadQuotesForPack(int packID ) {
        PackQuotesData data = new PackQuotesData ();
        byte[] bptr = CloudManager.LoadByteArrayForKey (CloudManager.PackQuotesKey+packID);
        if (bptr == null) {
            return ;
        }
        data.LoadBytes (bptr);
        data.ToPlayer (packID);
    }
    
    // Higher level primitive
    
    public static void UpdateValueForKey(string key, IntPtr cloudPtrData, int cloudLength) {
        // An empty cloud buffer is skipped, so an empty copy never overwrites local state. The
        // caller must pass a pointer valid for cloudLength bytes.
        if (cloudLength == 0) {
            return;
        }
        // Marshal.Copy moves the native bytes into a managed array before the byte[] overload does
        // the merge.
        byte[] cloudBytes = new byte[cloudLength];
        Marshal.Copy(cloudPtrData, cloudBytes, 0, cloudLength);
        UpdateValueForKey (key, cloudBytes);
    }
    
    /// <summary>
    /// Key matching is exact, and no two branches can match the same key, since "PB" does not start
    /// with "PQ_". An unknown key does nothing. Every branch follows the same steps: parse the
    /// cloud bytes, snapshot local state, build a merged object from both and apply it to the
    /// player. The Save wrapper then reads the player state again, writes the pref and, on Android,
    /// pushes the merged value back to the cloud.
    /// </summary>
    public static void UpdateValueForKey(string key, byte[] cloudBytes) {
        if (key == CloudManager.GoldKey) {
            GoldData cloudGold = new GoldData ();
            cloudGold.LoadBytes (cloudBytes);
            
            GoldData localGold = new GoldData ();
            localGold.FromPlayer ();
            
            GoldData mergedGold = new GoldData (cloudGold, localGold);
            mergedGold.ToPlayer ();
            
            CloudManager.SaveGold ();

            PlayerPrefs.Save ();
            
            // Set only after the merged gold has been applied and saved.
            SetGoldMerged();
        }
        if (key == CloudManager.MLPKey) {
            MLPData cloudMLP = new MLPData ();
            cloudMLP.LoadBytes (cloudBytes);
            
            MLPData localMLP = new MLPData ();
            localMLP.FromPlayer ();
            
            MLPData mergedMLP = new MLPData (cloudMLP, localMLP);
            mergedMLP.ToPlayer ();
            
            CloudManager.SaveMLP ();

            PlayerPrefs.Save ();
        }
        if (key == CloudManager.SocialKey) {
            SocialData cloudData = new SocialData ();
            cloudData.LoadBytes (cloudBytes);
            
            SocialData localData = new SocialData ();
            localData.FromPlayer ();
            
            SocialData mergedData = new SocialData (cloudData, localData);
            mergedData.ToPlayer ();
            
            CloudManager.SaveSocialData ();
            
            PlayerPrefs.Save ();
        }
        if (key == CloudManager.PacksBoughtKey) {
            PacksBoughtData cloudData = new PacksBoughtData ();
            cloudData.LoadBytes (cloudBytes);
            
            PacksBoughtData localData = new PacksBoughtData ();
            localData.FromPlayer ();
            
            PacksBoughtData mergedData = new PacksBoughtData (cloudData, localData);
            mergedData.ToPlayer ();
            
            CloudManager.SavePacksBought ();
            
            PlayerPrefs.Save ();
        }
        if (key.StartsWith (CloudManager.PackQuotesKey)) {
            // Strips the prefix, so "PQ_12" gives "12", which Convert.ToInt32 parses to 12; text
            // that is not numeric throws FormatException.
            string keyNoPrefix = key.Substring (CloudManager.PackQuotesKey.Length);
            
            PackQuotesData cloudData = new PackQuotesData ();
            cloudData.LoadBytes (cloudBytes);
            
            PackQuotesData localData = new PackQuotesData ();
            localData.FromPlayer (Convert.ToInt32 (keyNoPrefix));
            
            PackQuotesData mergedData = new PackQuotesData (cloudData, localData, Convert.ToInt32 (keyNoPrefix));
            mergedData.ToPlayer (Convert.ToInt32 (keyNoPrefix));
            
            CloudManager.SaveQuotesForPack (Convert.ToInt32 (keyNoPrefix));
            
            PlayerPrefs.Save ();
        }
    }

    /// <summary>
    /// Maps each key to a fixed numeric slot. Pack quotes use 100000 plus the pack id, so "PQ_25"
    /// becomes 100025; any other key returns 0.
    /// </summary>
    public static int KeyStringToInt(string key) {
        if (key == CloudManager.GoldKey) {
            return 10000;
        } if (key == CloudManager.MLPKey) {
            return 20000;
        } if (key == CloudManager.SocialKey) {
            return 30000;
        } if (key == CloudManager.PacksBoughtKey) {
            return 40000;
        } if (key.StartsWith (CloudManager.PackQuotesKey)) {
            string packIDString = key.Substring (CloudManager.PackQuotesKey.Length);
            int packID = Convert.ToInt32( packIDString );
            return 100000 + packID;
        }
        return 0;
    }

    /// <summary>
    /// Reverses KeyStringToInt. Slots from 100000 to 199999 map back to pack keys, so 100025 gives
    /// "PQ_25". Pack ids from 0 to 99999 round-trip, and any other slot gives "UnknownKey".
    /// </summary>
    public static string SlotToKeyString(int slot) {
        if (slot == 10000) {
            return CloudManager.GoldKey;
        } if (slot == 20000) {
            return CloudManager.MLPKey;
        } if (slot == 30000) {
            return CloudManager.SocialKey;
        } if (slot == 40000) {
            return CloudManager.PacksBoughtKey;
        } if ((slot >= 100000) && (slot < 200000)) {
            return (CloudManager.PackQuotesKey + slot % 100000);
        }
        return "UnknownKey";
    }
    
    /// <summary>
    /// The save's filename is used as the merge key, which works because writes open files named
    /// after their pref key.
    /// </summary>
    void LoadGameData(ISavedGameMetadata game) {
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        savedGameClient.ReadBinaryData(game, ((SavedGameRequestStatus status, byte[] data) => 
            {
                if( status == SavedGameRequestStatus.Success ) {
                    UpdateValueForKey( game.Filename, data );
                }
                else {
                    Debug.Log("ReadBinaryData callback failure " + game.Filename );
                }
            }) );
    }
    
    /// <summary>
    /// When Play Games is missing or signed out, the value stays only in PlayerPrefs. Because the
    /// write reads the pref at commit time, the next save of this key pushes the latest value.
    /// </summary>
    private void OpenSavedGameToWrite( string filename_key ) {
        if (PlayGamesPlatform.Instance == null) {
            return;
        }
        if (!PlayGamesPlatform.Instance.IsAuthenticated()) {
            return;
        }
        
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        if (savedGameClient != null) {
            // The true argument asks for the conflicting data to be prefetched, so the conflict
            // callback receives both byte arrays. A conflict goes to the conflict callback first;
            // the open's result goes to OnSavedGameOpenedWrite.
            savedGameClient.OpenWithManualConflictResolution (filename_key, DataSource.ReadCacheOrNetwork, true, OnSavedGameOpenedConflictWrite, OnSavedGameOpenedWrite);
        }
    }
    
    private void SaveGame(ISavedGameMetadata game, byte[] savedData, TimeSpan totalPlaytime) 
    {
        ISavedGameClient savedGameClient = ((PlayGamesPlatform)Social.Active).SavedGame;
        
        SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
        // The only caller passes TimeSpan.Zero, so the played time is always written as zero; the
        // description carries the local time of the commit.
        builder = builder.WithUpdatedPlayedTime(totalPlaytime).WithUpdatedDescription("Saved game at " + DateTime.Now);
        SavedGameMetadataUpdate updatedMetadata = builder.Build();
        
        savedGameClient.CommitUpdate(game, updatedMetadata, savedData, ((SavedGameRequestStatus status, ISavedGameMetadata savedGame) => {
            // Success needs no action; only failures are logged.
            if( status == SavedGameRequestStatus.Success ) {
            }
            else {
                Debug.Log("OnSavedGameWritten error, status = " + status);
            }
        }));
        
    }
    
    public void OnSavedGameOpenedWrite (SavedGameRequestStatus status, ISavedGameMetadata game) {
        if (status == SavedGameRequestStatus.Success) {
            // Reads the pref at commit time, not when the save began, so the newest local value is
            // written, including a merge made during conflict handling. An empty pref means
            // nothing is committed.
            string valString = PlayerPrefs.GetString (game.Filename);
            if (String.IsNullOrEmpty (valString)) {
                return;
            }
            byte[] savedData = Convert.FromBase64String (valString);
            SaveGame (game, savedData, TimeSpan.Zero);
        } else {
            Debug.Log("OnSavedGameOpenedWrite failure");
        }
    }
    
    /// <summary>
    /// The conflicting cloud copy is merged into local state, and that merge saves again, which
    /// starts a new cloud write. Choosing the original then completes this open, so
    /// OnSavedGameOpenedWrite writes the merged pref over it.
    /// </summary>
    public void OnSavedGameOpenedConflictWrite (IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData) {
        Debug.Log ("OnSavedGameOpenedConflictWrite " + original.Filename + "/" + unmerged.Filename);
        UpdateValueForKey ( original.Filename, unmergedData );
        resolver.ChooseMetadata ( original );
    }
	
}
