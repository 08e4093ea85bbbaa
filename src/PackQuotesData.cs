/*
 * Holds one pack's quote progress as two maps keyed by level key: solved states with their solve
 * date, and in-process states. FromPlayer fills the maps from the WTQPlayer singleton, and
 * ToPlayer writes them back. GetBytes and LoadBytes turn the maps into a versioned byte array and
 * back. The three-argument constructor merges a cloud copy with a user copy into a new instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;

public class PackQuotesData {

    /// <summary>
    /// Pairs a solved game state with the moment it was solved, and that date decides which copy
    /// wins in a merge.
    /// </summary>
    public struct SolvedGameState {
        public DateTime date;
        public GameState gs;
    }
    public Dictionary<int, SolvedGameState> solvedValue;
    public Dictionary<int, GameState> processValue;
    /// <summary>
    /// GetBytes writes this first, and LoadBytes rejects any byte array whose leading short differs
    /// from it.
    /// </summary>
    short formatVersion = 1;

    public PackQuotesData() {
        solvedValue = new Dictionary<int, SolvedGameState>();
        processValue = new Dictionary<int, GameState>();
    }

    /// <summary>
    /// Starts from the cloud's solved entries. For a quote solved in both copies, the user entry
    /// replaces the cloud entry only if its date is earlier, so the first solve is kept. In-process
    /// entries are kept only for quotes solved in neither copy. When both copies hold one, the
    /// user's replaces the cloud's only if its time is larger, so a tie keeps the cloud entry.
    /// </summary>
    public PackQuotesData(PackQuotesData cloud, PackQuotesData user, int packID) {
        solvedValue = new Dictionary<int, SolvedGameState>(cloud.solvedValue);
        foreach (int k in user.solvedValue.Keys) {
            SolvedGameState gs = user.solvedValue[k];
            if (solvedValue.ContainsKey(k)) {
                if (gs.date < solvedValue[k].date) {
                    solvedValue[k] = gs;
                }
            }
            else {
                solvedValue.Add(k, gs);
            }
        }
        processValue = new Dictionary<int, GameState>();
        foreach (int k in cloud.processValue.Keys) {
            if (!solvedValue.ContainsKey(k)) processValue.Add(k, cloud.processValue[k]);
        }
        foreach (int k in user.processValue.Keys) {
            if (!solvedValue.ContainsKey(k)) {
                if (processValue.ContainsKey(k)) {
                    if (processValue[k].time < user.processValue[k].time) {
                        processValue[k] = user.processValue[k];
                    }
                }
                else {
                    processValue.Add(k, user.processValue[k]);
                }
            }
        }
    }

    /// <summary>
    /// Replaces both maps with the player's current states. When the data manager gives no ID list
    /// for the pack, it uses every player level key whose thousands part equals packID, e.g. key
    /// 21005 gives 21005 / 1000 = 21. A key repeated in the list would make Add throw.
    /// </summary>
    public void FromPlayer(int packID) {
        List<int> ids = DataManager.Instance.PackQuoteIDs(packID);
        solvedValue.Clear();
        processValue.Clear();
        if (ids == null) {
            if (WTQPlayer.Instance.LevelKeys == null) {
                return;
            }
            foreach (int levelKey in WTQPlayer.Instance.LevelKeys) {
                if ((levelKey / 1000) != packID) continue;
                if (WTQPlayer.Instance.GetQuoteState(levelKey) == QuoteState.QuoteGuessed) {
                    var gs = WTQPlayer.Instance.GetGameState(levelKey);
                    SolvedGameState solved;
                    solved.gs = gs;
                    solved.date = WTQPlayer.Instance.GetQuoteSolvedDateTime(levelKey);
                    solvedValue.Add(levelKey, solved);
                }
                if (WTQPlayer.Instance.GetQuoteState(levelKey) == QuoteState.QuoteInProcess) {
                    processValue.Add(levelKey, WTQPlayer.Instance.GetGameState(levelKey));
                }
            }
            return;
        }
        foreach (int id in ids) {
            if (WTQPlayer.Instance.GetQuoteState(id) == QuoteState.QuoteGuessed) {
                var gs = WTQPlayer.Instance.GetGameState(id);
                SolvedGameState solved;
                solved.gs = gs;
                solved.date = WTQPlayer.Instance.GetQuoteSolvedDateTime(id);
                solvedValue.Add(id, solved);
            }
            if (WTQPlayer.Instance.GetQuoteState(id) == QuoteState.QuoteInProcess) {
                processValue.Add(id, WTQPlayer.Instance.GetGameState(id));
            }
        }
    }

    public bool ShouldLogPack(int packID) {
        return packID == 21;
    }

    /// <summary>
    /// Pushes every entry into the player, solved ones with their stored date. It makes no removal
    /// calls, so player states missing from the maps are not cleared here.
    /// </summary>
    public void ToPlayer(int packID) {
        foreach (int levelKey in solvedValue.Keys) {
            WTQPlayer.Instance.AddGameState(levelKey, solvedValue[levelKey].gs, solvedValue[levelKey].date);
        }
        foreach (int levelKey in processValue.Keys) {
            WTQPlayer.Instance.AddGameState(levelKey, processValue[levelKey]);
        }
    }

    /// <summary>
    /// Builds one message from each map's count and keys, using beg as a prefix, and sends it to
    /// the Unity console.
    /// </summary>
    public void Log(string beg) {
        string log = beg + " PackQuotesData logging\n";
        log += "Solved count =  " + solvedValue.Count + "\n";
        foreach (int k in solvedValue.Keys) {
            log += k + " ";
        }
        log += "\n";
        log += "Process count =  " + processValue.Count + "\n";
        foreach (int k in processValue.Keys) {
            log += k + " ";
        }
        log += "\n";
        Debug.Log(log);
    }

    /// <summary>
    /// The layout is a short version, then an int count of in-process states, each written by
    /// GameState.Write with true. Next comes an int count of solved states, each written as
    /// WriteSolved output followed by the date as a ToBinary long. Keys are not written, and
    /// LoadBytes rebuilds them from each state's quoteID.
    /// </summary>
    public byte[] GetBytes() {
        byte[] res;
        using (MemoryStream m = new MemoryStream()) {
            using (BinaryWriter writer = new BinaryWriter(m)) {
                writer.Write(formatVersion);
                writer.Write(processValue.Count);
                foreach (int k in processValue.Keys) {
                    GameState gs = processValue[k];
                    gs.Write(writer, true);
                }
                writer.Write(solvedValue.Count);
                foreach (int k in solvedValue.Keys) {
                    SolvedGameState p = solvedValue[k];
                    p.gs.WriteSolved(writer);
                    writer.Write(p.date.ToBinary());

                }
                writer.Flush();
            }
            m.Flush();
            res = m.ToArray();
        }
        return res;
    }

    /// <summary>
    /// Reads the layout that GetBytes writes. On a version mismatch it logs and returns before
    /// clearing, so the maps keep their earlier contents. Two states with the same quoteID would
    /// make Add throw.
    /// </summary>
    public void LoadBytes(byte[] valBytes) {
        using (MemoryStream m = new MemoryStream(valBytes)) {
            using (BinaryReader reader = new BinaryReader(m)) {
                short ver = reader.ReadInt16();
                if (ver != formatVersion) {
                    Debug.Log("Version error!");
                    return;
                }
                solvedValue.Clear();
                processValue.Clear();
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++) {
                    var gs = new GameState(reader, true);
                    processValue.Add(gs.quoteID, gs);
                }
                count = reader.ReadInt32();
                for (int i = 0; i < count; i++) {
                    var gs = new GameState();
                    gs.ReadSolved(reader);
                    SolvedGameState p;
                    p.gs = gs;
                    p.date = DateTime.FromBinary(reader.ReadInt64());
                    solvedValue.Add(gs.quoteID, p);
                }
            }
        }
    }
}
