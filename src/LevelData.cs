/*
 * Keeps a level's summary (time, leads and quote state) in a binary file named by the level ID
 * under the player directory. A full GameState lives at the same path plus "s". The constructor
 * loads the summary at once. The game state is read lazily on first access and uses the
 * non-optimized GameState layout.
 */
using UnityEngine;

using System;
using System.IO;

public class LevelData
{
    /// <summary>
    /// Set by the summary setters, which Load also goes through.
    /// </summary>
    private bool          _levelDataWasModified = false;
    private GameState     _mainGameState;
    private float         _mainProcessedTime;
    private int           _mainProcessedLeads;
    private QuoteState    _quoteState;
    private int           _levelID = -1;

    public LevelData( int levelID )
    {
        _levelID = levelID;
        Load();
    }

    /// <summary>
    /// A missing file leaves the defaults. A read error is logged, and the fields read before it
    /// are kept. Layout: int16 version, double time, int32 leads, int32 quote state.
    /// </summary>
    private void Load()
    {
        string levelPath = LevelPath();
        if( !System.IO.File.Exists( levelPath ) ) {
            return;
        }

        BinaryReader reader = new BinaryReader(File.Open(levelPath, FileMode.Open));
        try
        {
            _mainGameState = null;
            short version = reader.ReadInt16();
            switch( version )
            {
            case 1:
            {
                LevelTime       = (float)reader.ReadDouble();
                LevelLeads      = reader.ReadInt32();
                LevelQuoteState = (QuoteState)reader.ReadInt32();
            }
            break;
            }
        }
        catch(Exception e)
        {
            Debug.Log( levelPath );
            Debug.Log(e.Message);
        }
        reader.Close();
    }

    public bool HasGameState
    {
        get { return !(_mainGameState == null); }
    }

    /// <summary>
    /// Reads the file only while no state is held. After a missing file or a failed read it returns
    /// null and tries again on the next access. HasGameState does not trigger this read.
    /// </summary>
    public GameState LevelDataGameState
    {
        get
        {
            if( _mainGameState == null ) {
                string statePath = LevelPath() + "s";
                if( System.IO.File.Exists( statePath ) )
                {
                    BinaryReader reader = new BinaryReader(File.Open(statePath, FileMode.Open));
                    try
                    {
                        LevelDataGameState = new GameState( reader, false );
                    }
                    catch(Exception e)
                    {
                        Debug.Log( statePath );
                        Debug.Log(e.Message);
                    }
                    reader.Close();
                }
            }
            return _mainGameState;
        }
        set { _mainGameState = value; }
    }

    public float LevelTime
    {
        get { return _mainProcessedTime; }
        set { if( _mainProcessedTime != value ) { _levelDataWasModified = true; _mainProcessedTime = value; } }
    }

    public int LevelLeads
    {
        get { return _mainProcessedLeads; }
        set { if( _mainProcessedLeads != value ) { _levelDataWasModified = true; _mainProcessedLeads = value; } }
    }

    public QuoteState LevelQuoteState
    {
        get { return _quoteState; }
        // Unlike time and leads, assigning the same quote state still marks the data modified.
        set
        {
            _levelDataWasModified = true;
            _quoteState = value;
        }
    }

    /// <summary>
    /// Overwrites the state file in the non-optimized layout that LevelDataGameState reads. Errors
    /// are only logged.
    /// </summary>
    void SaveGameState()
    {
        string statePath = LevelPath() + 's';
        BinaryWriter writer = new BinaryWriter(File.Open( statePath, FileMode.Create));
        try
        {
            _mainGameState.Write( writer, false );
        }
        catch(Exception e)
        {
            Debug.Log( statePath );
            Debug.Log(e.Message);
        }
        writer.Close();
    }

    private string LevelPath()
    {
        return WTQPlayer.Instance.PlayerDirectoryPath + Path.DirectorySeparatorChar + _levelID.ToString();
    }
}
