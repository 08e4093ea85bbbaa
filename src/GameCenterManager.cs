/*
 * Runs two-player real-time matches over Google Play Games and relays their events into the game.
 * FindMatch opens a quick-game room with this singleton as the listener. When the room connects,
 * the first connected participant acts as server: it picks a random pack, quote and seed, sends
 * them, and raises OnLevelChosen locally. Other packets arrive in OnRealTimeMessageReceived, which
 * decodes the format written by SerializeDictionary and forwards hints and game results to
 * GameManager. Subscribers attach to OnMatchStartEvent and OnLevelChosen on the shared Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;

using System.IO;
public class GameCenterManager : RealTimeMultiplayerListener
{
	public delegate void LevelChosenEvent(int levelId, int packid, int seed);
    public delegate void MatchStartEvent(bool isServer);

    public event LevelChosenEvent OnLevelChosen;
    public event MatchStartEvent OnMatchStartEvent;

    /// <summary>
    /// Normal GCHandle to this instance, allocated once by the private constructor.
    /// </summary>
    private GCHandle _handle;

    private GameCenterManager()
    {
        _handle = GCHandle.Alloc(this, GCHandleType.Normal);    
    }

    //Singleton implementation
    private static readonly GameCenterManager instance = new GameCenterManager();
    public static GameCenterManager Instance { get { return instance; } }
    //end of singleton code

    //UNITY -> GAMECENTER COMMUNICATION

    public void Login()
    {
    }

    public void LeaveMultiplayer()
    {
        PlayGamesPlatform.Instance.RealTime.LeaveRoom();
    }

    /// <summary>
    /// Sent reliably to every participant as one byte array built by SerializeDictionary.
    /// </summary>
    public void SendMessageWithDictionary(Dictionary<string, object> dict)
    {
        PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, SerializeDictionary(dict));
    }

    /// <summary>
    /// Layout: an Int32 entry count, then for each entry a length-prefixed key string, a one-byte
    /// tag and the value. Tags are 0 for Int32 (ints and enums), 1 for bool, 2 for float and 3 for
    /// a string from Convert.ToString. Any other type, such as long or double, travels as text.
    /// </summary>
    private static byte[] SerializeDictionary(Dictionary<string, object> dict)
    {
        MemoryStream ms = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(ms);
        writer.Write(dict.Count);
        foreach (KeyValuePair<string, object> pair in dict)
        {
            writer.Write(pair.Key);
            object value = pair.Value;
            // Enums are written as their Int32 value, so the receiver gets a boxed int back, not
            // the enum type.
            if (value is int || value is Enum)
            {
                writer.Write((byte)0);
                writer.Write(Convert.ToInt32(value));
            }
            else if (value is bool)
            {
                writer.Write((byte)1);
                writer.Write((bool)value);
            }
            else if (value is float)
            {
                writer.Write((byte)2);
                writer.Write((float)value);
            }
            else
            {
                writer.Write((byte)3);
                writer.Write(Convert.ToString(value));
            }
        }
        writer.Flush();
        return ms.ToArray();
    }

    /// <summary>
    /// Reads the layout written by SerializeDictionary, treating any tag other than 0 to 2 as a
    /// string. A repeated key keeps its last value. Truncated data makes BinaryReader throw
    /// EndOfStreamException.
    /// </summary>
    private static Dictionary<string, object> DeserializeDictionary(byte[] data)
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();
        BinaryReader reader = new BinaryReader(new MemoryStream(data));
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            string key = reader.ReadString();
            byte valueType = reader.ReadByte();
            switch (valueType)
            {
                case 0: dict[key] = reader.ReadInt32(); break;
                case 1: dict[key] = reader.ReadBoolean(); break;
                case 2: dict[key] = reader.ReadSingle(); break;
                default: dict[key] = reader.ReadString(); break;
            }
        }
        return dict;
    }

    //Android does not support this
    public void OpenApp()
    {
        Debug.Log("GameCenterManager.OpenApp. No Android implementation");
    }

    //Don't use this one
    public void ShowAchievements_UNUSED()
    {
    }

    public void FindMatch()
    {
        Debug.Log("GameCenterManager.FindMatch");
        // Leaves any current room first, then asks for a quick game with exactly one opponent
        // (minimum and maximum both 1) and variant 0. This object receives the room callbacks.
        PlayGamesPlatform.Instance.RealTime.LeaveRoom();
        PlayGamesPlatform.Instance.RealTime.CreateQuickGame(1, 1, 0, this);
    }

    //GAMECENTER -> UNITY COMMUNICATION (Complex)

    public void onStartMatch(bool isServer)
    {
        Debug.Log("GameCenterManager.onStartMatch isServer = " + isServer);

        if (OnMatchStartEvent != null)
        {
            Debug.Log("OnMatchStartEvent != null");
            OnMatchStartEvent.Invoke(isServer);
        }

        // Only the server picks the level, and the client waits for the PacketLevel message.
        if(isServer)
        {
            // Seeded from the clock ticks truncated to int. Next(n) returns 0 to n-1, so each
            // index falls inside the pack list and inside the chosen pack's quote list.
            System.Random r = new System.Random((int)DateTime.Now.Ticks);
            int packIndex = r.Next(DataManager.Instance.PacksCount);
            int packID = DataManager.Instance.GetPackIDByIndex(packIndex);
            int levelIndex = r.Next(DataManager.Instance.PackQuoteIDs(packID).Count);
            int levelID = DataManager.Instance.PackQuoteIDs(packID)[levelIndex];
            // The same seed goes into the packet and into the local event, so both peers receive
            // an identical value.
            int seed = r.Next();

            // The packet is sent before the local event is raised.
            PlayLevel(levelID, packID, seed);
            onLevelChosen(levelID, packID, seed);
        }
    }

    private void PlayLevel(int levelID, int packID, int seed)
    {
        Debug.Log("PlayLevel " + levelID + " " + packID + " " + seed);
        SendMessageWithDictionary(new Dictionary<string, object>()
        {
            { "type", PacketType.PacketLevel },
            { "levelid", levelID },
            { "packid", packID },
            { "seed", seed }
        });
    }

    public void onLevelChosen(int levelId, int packid, int seed)
    {
        Debug.Log("GameCenterManager.OnLevelChosed levelID = " + levelId + ", packID = " + packid + ", seed " + seed);
        if (OnLevelChosen != null)
        {
            OnLevelChosen(levelId, packid,seed);
        }
    }

    public void onMatchMakerFinished()
    {
        Debug.Log("GameCenterManager.OnMatchMakerFinished");
        // Returns the UI to its root screen.
        Interface.PopToRootScreen();
    }

    public void onLogin(string id, string name)
    {
        Debug.Log("OnLogin " + id + " " + name);
    }

    public void OnRoomSetupProgress(float percent)
    {
        Debug.Log("OnRoomSetupProgress: " + percent);
    }

    public void OnRoomConnected(bool success)
    {
        Debug.Log("OnRoomConnected: " + success);
        if (success)
        {
            // The role depends only on whether this player is first in GetConnectedParticipants. A
            // failed connection raises nothing.
            if(PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants()[0] == PlayGamesPlatform.Instance.RealTime.GetSelf())
            {
                onStartMatch(true);
            }
            else
            {
                onStartMatch(false);
            }
        }
    }

    public void OnLeftRoom()
    {
        Debug.Log("OnLeftRoom");
    }

    public void OnPeersConnected(string[] participantIds)
    {
        string str = "OnPeersConnected: ";
        foreach(string id in participantIds)
        {
            str += id + " //";
        }
        Debug.Log(str);
    }

    public void OnPeersDisconnected(string[] participantIds)
    {
        string str = "OnPeersDisconnected: ";
        foreach (string id in participantIds)
        {
            str += id + " //";
        }
        Debug.Log(str);
    }

    public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data)
    {
        Debug.Log("OnRealTimeMessageReceived:  reliable = " + isReliable + ", senderID = " + senderId);

        Dictionary<string, object> dict = DeserializeDictionary(data);
        // type comes back as a boxed int because ints and enums share tag 0. A packet without a
        // type key throws KeyNotFoundException.
        int type = Convert.ToInt32(dict["type"]);

        if (type == PacketType.PacketLevel)
        {
            int levelID = Convert.ToInt32(dict["levelid"]);
            int packID = Convert.ToInt32(dict["packid"]);
            int seed = Convert.ToInt32(dict["seed"]);
            onLevelChosen(levelID, packID, seed);
        }
        else if (type == PacketType.PacketHintRequest)
        {
            GameManager.Instance.OnHintRequest();
        }
        else if (type == PacketType.PacketHintResponce)
        {
            string hint = Convert.ToString(dict["hintstring"]);
            string hintOrigin = Convert.ToString(dict["hintoriginstring"]);

            GameManager.Instance.OnHintResponce(hint, hintOrigin);
        }
        else if (type == PacketType.PacketHintClose)
        {
            GameManager.Instance.OnHintClose();
        }
        else if (type == PacketType.PacketGameFinished)
        {
            // The result code is written from the sender's point of view, so each win state is
            // flipped to the matching lose state, and back, before it is passed on. For example,
            // WinByResigned from the peer becomes LoseByResigned here. Codes outside these six
            // pass through unchanged.
            int game_state_code = Convert.ToInt32(dict["game_state_code"]);

            switch (game_state_code)
            {
                case (int)MLPGameState.WinBySolve: game_state_code = (int)MLPGameState.LoseBySolve; break;
                case (int)MLPGameState.WinByResigned: game_state_code = (int)MLPGameState.LoseByResigned; break;
                case (int)MLPGameState.WinByDisconnected: game_state_code = (int)MLPGameState.LoseByDisconnected; break;
                case (int)MLPGameState.LoseBySolve: game_state_code = (int)MLPGameState.WinBySolve; break;
                case (int)MLPGameState.LoseByResigned: game_state_code = (int)MLPGameState.WinByResigned; break;
                case (int)MLPGameState.LoseByDisconnected: game_state_code = (int)MLPGameState.WinByDisconnected; break;
            }

            GameManager.Instance.MLPGameFinishedCallback(game_state_code);
        }
    }
}
