/*
 * Holds one player's progress on a letter-substitution puzzle: a mapping from each true letter of
 * a quote to the letter shown in its place, per-letter UI states, a swap count, elapsed time and
 * hint-use counts. A seeded shuffle builds the first mapping. Swaps, hints and selection then edit
 * it, raising change events and setting a dirty flag that Write clears. Quote and origin text are
 * rendered through the mapping, and the puzzle counts as solved once every letter in them maps to
 * itself. Clone makes a working copy whose Sync pushes its fields back into the source.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;


public class GameState
{
    /// <summary>
    /// Dirty flag, exposed as GameStateShouldSave. The seeded constructor, GlobalSync and most
    /// mutators set it; only Write clears it.
    /// </summary>
    bool _gameStateWasModified = false;
    /// <summary>
    /// Target of Sync. Clone points it at the state the clone was made from.
    /// </summary>
    GameState _gameStateToSave;

    private QuoteItem m_quote;
    /// <summary>
    /// Keyed by the true uppercase letter and valued by the letter displayed in its place. After
    /// the seeded constructor it maps the alphabet one-to-one.
    /// </summary>
    private Dictionary<char, char> substitutes = new Dictionary<char, char>();
    /// <summary>
    /// Built with the same keys as substitutes. The optimized Write looks up a state for every
    /// substitutes key, so both dictionaries must share their keys.
    /// </summary>
    private Dictionary<char, Glyph.GlyphState> glyphStates = new Dictionary<char, Glyph.GlyphState>();
    private int m_leads = 0;
    /// <summary>
    /// Hint-use counters, indexed by hint kind minus one. GetHintPrice raises the price with these
    /// counts.
    /// </summary>
    public int[] m_hints = new int[3];
    /// <summary>
    /// 0 outside hint mode. SolveGlyph treats 1 and 2 as the two ways a tapped glyph is resolved.
    /// </summary>
    private int m_isHint = 0;
    private float m_time = 0f;
    private int m_quoteID = 0;
    public bool SyncAllowed = true;

    public int tutorialCommand = -1;



    public event GlyphStateChangedEvent OnGlyphStateChanged;
    public event HintStateChangedEvent OnHintStateChanged;
    public delegate void GlyphStateChangedEvent();
    public delegate void GameSolvedEvent();
    public delegate void HintStateChangedEvent(int state);

    /// <summary>
    /// Looked up by ID while null, because a state read from a file carries only the quote ID and
    /// the quotes may not be loaded yet.
    /// </summary>
    QuoteItem Quote
    {
        get
        {
            if( m_quote == null )
            {
                m_quote = DataManager.Instance.GetQuote( m_quoteID );
            }
            return m_quote;
        }
    }

    public GameState()
    {
        substitutes = new Dictionary<char, char>();
        glyphStates = new Dictionary<char, Glyph.GlyphState>();
        tutorialCommand = -1;
        m_leads = 0;
        m_time = 0f;
    }

    /// <summary>
    /// The same seed with the same language gives the same mapping within one runtime. Clone passes
    /// the quote ID as this seed.
    /// </summary>
    public GameState( QuoteItem quoteItem, int seed )
    {
        m_quote = quoteItem;
        m_quoteID = quoteItem.quoteID;
        substitutes = new Dictionary<char, char>();
        glyphStates = new Dictionary<char, Glyph.GlyphState>();
        tutorialCommand = -1;
        m_leads = 0;
        m_time = 0f;

        System.Random rnd = new System.Random( seed );
        // m_quote is already set, so quoteLang reads the language without a DataManager lookup. A
        // language other than "en" or "ru" leaves letters null.
        Alphabet alphabet = new Alphabet( quoteLang );

        char[] letters = alphabet.letters;
        int[] permutation = new int[ letters.Length ];
        for( int i = 0; i < permutation.Length; ++i )
        {
            permutation[i] = i;
        }

        // Shuffles by 200 swaps of two random positions. i1 may equal i2, which makes that swap a
        // no-op. Some letters may still end up mapped to themselves.
        for( int i = 0; i < 200; ++i )
        {
            int i1 = rnd.Next( letters.Length );
            int i2 = rnd.Next( letters.Length );
            int c = permutation[i1];
            permutation[i1] = permutation[i2];
            permutation[i2] = c;
        }

        for( int i = 0; i < letters.Length; ++i )
        {
            // Each index occurs once in permutation, so each letter appears once as a value and the mapping
            // stays one-to-one.
            substitutes[ letters[i] ] = letters[permutation[i]];
            glyphStates[ letters[i] ] = Glyph.GlyphState.Default;
        }
        _gameStateWasModified = true;
    }

    /// <summary>
    /// Reads the layout Write produces for the same optimized flag. Only version 1 is understood;
    /// any other version leaves an empty mapping and quote ID 0. The dirty flag stays false.
    /// </summary>
    public GameState( BinaryReader reader, bool optimized )
    {
        short version = reader.ReadInt16();
        switch( version )
        {
        case 1:
        {
            {
                m_quoteID = reader.ReadInt32();
                m_quote = DataManager.Instance.GetQuote( m_quoteID );

                glyphStates = new Dictionary<char, Glyph.GlyphState>();
                substitutes = new Dictionary<char, char>();

                if( optimized )
                { 
                    // The optimized layout stores no keys. Entries are matched to Alphabet letters
                    // by position, and a count of 26 selects English while any other count selects
                    // Russian. The order of written entries must therefore follow the Alphabet
                    // order.
                    int cntGlyphs = reader.ReadInt32();
                    Alphabet alphabet = new Alphabet( cntGlyphs == 26 ? "en" : "ru" );
                    char[] letters = alphabet.letters;
                    for( int i = 0; i < cntGlyphs; ++i )
                    {
                        char ch = letters[i];
                        substitutes[ch] = reader.ReadChar();
                        glyphStates[ch] = (Glyph.GlyphState)reader.ReadInt16();
                    }
                }
                else
                {
                    // Full layout: counted key/value pairs for substitutes, then counted key/state
                    // pairs for glyphStates.
                    int countSubs = reader.ReadInt32();
                    for( int i = 0; i < countSubs; ++i )
                    {
                        char key = reader.ReadChar();
                        substitutes[key] = reader.ReadChar();
                    }

                    countSubs = reader.ReadInt32();
                    for( int i = 0; i < countSubs; ++i )
                    {
                        char key = reader.ReadChar();
                        glyphStates[key] = (Glyph.GlyphState)reader.ReadInt16();
                    }
                }

                m_leads = reader.ReadInt32();
                m_time = (float)reader.ReadDouble();

                // Counters beyond the three slots are read and discarded, so the stream stays
                // aligned for tutorialCommand. Fewer than three leave the remaining slots at 0.
                int cnt = reader.ReadInt32();
                for( int i = 0; i < cnt; ++i )
                {
                    if( i < m_hints.Length )
                    {
                        m_hints[i] = reader.ReadInt32();
                    }
                    else // trim extra data
                    {
                        reader.ReadInt32();
                    }
                }

                tutorialCommand = reader.ReadInt32();
            }
        }
        break;
        }
    }

    /// <summary>
    /// Copies progress from gs without changing the quote or quote ID and without setting the dirty
    /// flag. The dictionaries are copied, so later edits to one state do not reach the other.
    /// </summary>
    public void RecreateFromGameState( GameState gs )
    {
        substitutes = new Dictionary<char, char>( gs.substitutes );
        glyphStates = new Dictionary<char, Glyph.GlyphState>( gs.glyphStates );
        m_leads = gs.m_leads;
        m_time = gs.m_time;
        tutorialCommand = gs.tutorialCommand;
        m_isHint = gs.m_isHint;

        for( int i = 0; i < m_hints.Length && i < gs.m_hints.Length; ++i )
        {
            m_hints[i] = gs.m_hints[i];
        }
    }

    /// <summary>
    /// Overwrites every progress field with copies and marks the state dirty. _hints needs at least
    /// three entries. No events are raised.
    /// </summary>
    public void GlobalSync( Dictionary<char, char> _substitutes, Dictionary<char, Glyph.GlyphState> _glyphStates, int _leads, float _time, int _isHint, int[] _hints, int _tutorialCommand )
    {
        substitutes     = new Dictionary<char, char>( _substitutes );
        glyphStates     = new Dictionary<char, Glyph.GlyphState>( _glyphStates );
        m_leads         = _leads;
        m_time          = _time;
        tutorialCommand = _tutorialCommand;
        m_isHint        = _isHint;
        for( int i = 0; i < m_hints.Length; ++i )
        {
            m_hints[i] = _hints[i];
        }

        _gameStateWasModified = true;
    }

    /// <summary>
    /// The quote ID seeds a throwaway shuffle that GlobalSync then overwrites. Setting StateToSync
    /// lets the clone's Sync copy its changes back here.
    /// </summary>
    public GameState Clone()
    {
        GameState g = new GameState( Quote, quoteID );
        g.GlobalSync( substitutes, glyphStates, leads, time, IsHintState, m_hints, tutorialCommand );
        g.StateToSync = this;
        return g;
    }

    /// <summary>
    /// Layout: int16 version, int32 quote ID, the mapping, int32 leads, double time, counted int32
    /// hint counters, and int32 tutorialCommand.
    /// </summary>
    public void Write( BinaryWriter writer, bool optimized )
    {
        short version = 1;
        writer.Write( version );
        switch( version )
        {
        case 1:
        {
            writer.Write( m_quoteID );

            if( optimized )
            {
                writer.Write( substitutes.Count );
                foreach( char key in substitutes.Keys )
                {
                    writer.Write( substitutes[key] );
                    // Throws KeyNotFoundException mid-write if a substitutes key has no glyph
                    // state.
                    writer.Write( (short)glyphStates[key] );
                }
            }
            else
            {
                writer.Write( substitutes.Count );
                foreach( char key in substitutes.Keys )
                {
                    writer.Write( key );
                    writer.Write( substitutes[key] );
                }

                writer.Write( glyphStates.Count );
                foreach( char key in glyphStates.Keys )
                {
                    writer.Write( key );
                    writer.Write( (short)glyphStates[key] );
                }
            }

            writer.Write( m_leads );
            writer.Write( (double)time );

            writer.Write( m_hints.Length );
            for( int i = 0; i < m_hints.Length; ++i )
            {
                writer.Write( m_hints[i] );
            }

            writer.Write( tutorialCommand );
        }
        break;
        }
        _gameStateWasModified = false;
    }

    /// <summary>
    /// Reads the WriteSolved layout, which has no mapping. Every alphabet letter is rebuilt as
    /// mapping to itself and marked Solved. The quote is resolved first because quoteLang needs it
    /// to pick the alphabet.
    /// </summary>
    public void ReadSolved( BinaryReader reader )
    {
        short version = reader.ReadInt16();
        switch( version )
        {
        case 1:
        {
            m_quoteID = reader.ReadInt32();
            m_quote = DataManager.Instance.GetQuote( m_quoteID );

            glyphStates = new Dictionary<char, Glyph.GlyphState>();
            substitutes = new Dictionary<char, char>();

            char[] letters = new Alphabet( quoteLang ).letters;
            for( int i=0, l=letters.Length; i<l; ++i )
            {
                char c = letters[i];
                substitutes[ c ] = c;
                glyphStates[ c ] = Glyph.GlyphState.Solved;
            }

            m_leads = reader.ReadInt32();
            m_time = (float)reader.ReadDouble();

            int cnt = reader.ReadInt32();
            for( int i = 0; i < cnt; ++i )
            {
                if( i < m_hints.Length )
                {
                    m_hints[i] = reader.ReadInt32();
                }
                else // trim extra data
                {
                    reader.ReadInt32();
                }
            }

            tutorialCommand = reader.ReadInt32();
        }
        break;
        }
    }

    /// <summary>
    /// Writes what ReadSolved expects: no mapping and no glyph states. The dirty flag is left
    /// unchanged.
    /// </summary>
    public void WriteSolved( BinaryWriter writer )
    {
        short version = 1;
        writer.Write( version );
        switch( version )
        {
        case 1:
        {
            writer.Write( quoteID );

            writer.Write( m_leads );
            writer.Write( (double)time );

            writer.Write( m_hints.Length );
            for( int i = 0; i < m_hints.Length; ++i )
            {
                writer.Write( m_hints[i] );
            }

            writer.Write( tutorialCommand );
        }
        break;
        }
    }

    public GameState StateToSync
    {
        get { return _gameStateToSave; }
        set { _gameStateToSave = value; }
    }

    /// <summary>
    /// Copies this state into StateToSync through GlobalSync, which marks the target dirty. Does
    /// nothing without a target.
    /// </summary>
    public void Sync()
    {
        if( StateToSync != null )
        {
            StateToSync.GlobalSync( substitutes, glyphStates, leads, time, IsHintState, m_hints, tutorialCommand );
        }
    }

    public bool GameStateShouldSave
    {
        get
        {
            return _gameStateWasModified;
        }
    }

    public int leads
    {
        get
        {
            return m_leads;
        }
    }

    public int quoteID
    {
        get
        {
            // Prefers the loaded quote's own ID and falls back to the stored ID while the quote is
            // unresolved.
            return m_quote == null ? m_quoteID : m_quote.quoteID;
        }
    }

    public string quoteLang
    {
        get
        {
            // Falls back to "en" when no quote is found for the stored ID.
            return Quote != null ? Quote.lang : "en";
        }
    }

    /// <summary>
    /// hintIndex is the zero-based slot. The state is marked dirty only when the count changes.
    /// </summary>
    public void SetUsedHint( int hintIndex, int hintCount )
    {
        if( m_hints[hintIndex] != hintCount )
        {
            m_hints[hintIndex] = hintCount;
            _gameStateWasModified = true;
        }
    }

    public int totalhints
    {
        get
        {
            int tot = 0;
            for( int i = 0; i < m_hints.Length; ++i )
            {
                tot += m_hints[i];
            }
            return tot;
        }
    }

    public int IsHintState
    {
        get
        {
            return m_isHint;
        }
        // Setting the current value again raises no event and leaves the dirty flag as it was.
        set
        {
            if( m_isHint != value )
            {
                _gameStateWasModified = true;
                m_isHint = value;
                if( OnHintStateChanged != null )
                {
                    OnHintStateChanged( value );
                }
            }
        }
    }

    public float time
    {
        get
        {
            return m_time;
        }
    }

    /// <summary>
    /// Marks the state dirty on every call, even for a zero delta.
    /// </summary>
    public void AdvanceTime( float delta )
    {
        _gameStateWasModified = true;
        m_time += delta;
    }

    public string quoteString
    {
        get
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach( char ch in Quote.quote )
            {
                if( Char.IsLetter( ch ) )
                {
                    char upper = char.ToUpper( ch );
                    char newch = substitutes[ upper ];
                    if( char.IsUpper( ch ) )
                    {
                        newch = char.ToUpper( newch );
                    }
                    if( char.IsLower( ch ) )
                    {
                        newch = char.ToLower( newch );
                    }

                    sb.Append( newch.ToString() );
                }
                else
                {
                    sb.Append( ch.ToString() );
                }
            }
            return sb.ToString();
        }
    }

    public string originString
    {
        get
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach( char ch in Quote.origin )
            {
                if( Char.IsLetter( ch ) )
                {
                    char upper = char.ToUpper( ch );
                    char newch = substitutes[ upper ];
                    if( char.IsUpper( ch ) )
                    {
                        newch = char.ToUpper( newch );
                    }
                    if( char.IsLower( ch ) )
                    {
                        newch = char.ToLower( newch );
                    }

                    sb.Append( newch.ToString() );
                }
                else
                {
                    sb.Append( ch.ToString() );
                }
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// Text with no letters counts as solved. Once s is false, &amp;&amp; skips the remaining
    /// lookups.
    /// </summary>
    public bool solved
    {
        get
        {
            bool s = true;

            foreach( char ch in Quote.quote )
            {
                if( Char.IsLetter( ch ) )
                {
                    s = s && ( substitutes[ Char.ToUpper( ch ) ] == Char.ToUpper( ch ) );
                }
            }

            foreach( char ch in Quote.origin )
            {
                if( Char.IsLetter( ch ) )
                {
                    s = s && ( substitutes[ Char.ToUpper( ch ) ] == Char.ToUpper( ch ) );
                }
            }

            return s;
        }
    }

    /// <summary>
    /// Copying the keys first lets the loop assign values without changing the dictionary while its
    /// key collection is enumerated.
    /// </summary>
    public void MakeAllCorrectSubstitutes()
    {
        List<char> keys = new List<char>();
        foreach( char ch in substitutes.Keys )
        {
            keys.Add( ch );
        }
        foreach( char key in keys )
        {
            substitutes[key] = key;
        }
    }

    /// <summary>
    /// Counts keys that occur in the quote or origin and map to themselves. With text "AB" and A
    /// mapped to A, B to C and C to B, the result is 1.
    /// </summary>
    public int CorrectCharsForFlurry
    {
        get
        {
            int cnt = 0;
            string origLetters = Quote.quote.ToUpper() + Quote.origin.ToUpper();
            foreach( char ch in substitutes.Keys )
            {
                if( origLetters.Contains( ch.ToString() ) )
                {
                    if( substitutes[ch] == ch )
                    {
                        cnt++;
                    }
                }
            }
            return cnt;
        }
    }

    /// <summary>
    /// Assigns subs[i] to key 'A'+i, and subtracting 32 turns an ASCII lowercase letter into
    /// uppercase. So "bac" maps A to B, B to A and C to C. Characters past the 26th would give keys
    /// beyond 'Z'.
    /// </summary>
    public void ChangeSubstitutes( string subs )
    {
        for( int i = 0; i < subs.Length; ++i )
        {
            substitutes[(char)('A'+i)] = (char)(subs[i]-32);
        }
        _gameStateWasModified = true;
    }

    public bool hasKeySelected
    {
        get
        {
            foreach( char ch in glyphStates.Keys )
            {
                if( glyphStates[ch].Equals( Glyph.GlyphState.Selected ) )
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Returns '0' when nothing is selected. '0' is in neither alphabet, so it cannot clash with a
    /// key.
    /// </summary>
    public char keySelected
    {
        get
        {
            foreach( char ch in glyphStates.Keys )
            {
                if( glyphStates[ch].Equals( Glyph.GlyphState.Selected ) )
                {
                    return ch;
                }
            }
            return '0';
        }
    }

    public Glyph.GlyphState keyState( char glyph )
    {
        if( glyphStates.ContainsKey( glyph ) ) {
            return glyphStates[glyph];
        }
        return Glyph.GlyphState.Default;
    }
    
    public void SelectGlyph( char glyph )
    {
        _gameStateWasModified = true;
        glyphStates[glyph] = Glyph.GlyphState.Selected;
        if( OnGlyphStateChanged != null ) {
            OnGlyphStateChanged();
        }
    }
    
    /// <summary>
    /// Resets the first Selected glyph found, whichever glyph is passed. Breaking right after the
    /// assignment keeps the enumerator from advancing over the changed dictionary.
    /// </summary>
    public void DeselectGlyph( char glyph )
    {
        _gameStateWasModified = true;
        foreach( char ch in glyphStates.Keys )
        {
            if( glyphStates[ch].Equals( Glyph.GlyphState.Selected ) )
            {
                glyphStates[ch] = Glyph.GlyphState.Default;
                break;
            }
        }
        if( OnGlyphStateChanged != null ) {
            OnGlyphStateChanged();
        }
    }

    /// <summary>
    /// In mode 1, glyph is a displayed letter. With A shown as C and B as A, tapping C finds key A;
    /// SwapGlyph('A','C') sets A to A and B to C, and A becomes Solved. In mode 2, glyph is a key,
    /// and passing A gives the same result. The hint mode is reset before the final event.
    /// </summary>
    public void SolveGlyph( char glyph )
    {
        _gameStateWasModified = true;
        char glyph1 = '0';
        char glyph2 = '0';
        if( IsHintState == 1 )
        {
            glyph2 = glyph;
            foreach( char ch in substitutes.Keys )
            {
                if( substitutes[ch].Equals( glyph ) )
                {
                    glyph1 = ch;
                    break;
                }
            }
        }
        else if( IsHintState == 2 )
        {
            glyph1 = glyph;
            glyph2 = substitutes[glyph];
            if( OnGlyphStateChanged != null ) {
                OnGlyphStateChanged();
            }
        }
        SwapGlyph( glyph1, glyph2 );
        IsHintState = 0;
        glyphStates[glyph1] = Glyph.GlyphState.Solved;
        if( OnGlyphStateChanged != null ) {
            OnGlyphStateChanged();
        }
    }

    /// <summary>
    /// Takes two displayed letters, finds the keys showing them and exchanges their values. With A
    /// shown as C and B as D, swapping C and D shows D for A and C for B. '0' marks a letter that
    /// was not found, in which case nothing is swapped. Only a performed swap counts a lead and
    /// updates the score. CheckSolved runs either way.
    /// </summary>
    public void SwapGlyph( char glyph1, char glyph2 )
    {
        _gameStateWasModified = true;
        char code1 = '0';
        char code2 = '0';
        foreach( char key in substitutes.Keys )
        {
            if( substitutes[key].Equals( glyph1 ) ) {
                code1 = key;
                break;
            }
        }
        foreach( char key in substitutes.Keys )
        {
            if( substitutes[key].Equals( glyph2 ) )
            {
                code2 = key;
                break;
            }
        }

        if( !code1.Equals( '0' ) && !code2.Equals( '0' ) )
        {
            substitutes[code1] = glyph2;
            substitutes[code2] = glyph1;
            if( OnGlyphStateChanged != null ) {
                OnGlyphStateChanged();
            }
            m_leads++;
            WTQPlayer.Instance.Score_LeadsMadePerSession++;
            LeaderboardsManager.UpdateLeadsLeaderboard();
        }
        GameManager.Instance.CheckSolved();
    }

    public void UpdateGlyphsOnSolved()
    {
        foreach( char key in substitutes.Keys ) {
            glyphStates[key] = Glyph.GlyphState.Solved;
        }
        if( OnGlyphStateChanged != null ) {
            OnGlyphStateChanged();
        }
    }

    public void FixGlyph( char glyph )
    {
        _gameStateWasModified = true;
        glyphStates[glyph] = Glyph.GlyphState.Fixed;
        if( OnGlyphStateChanged != null ) {
            OnGlyphStateChanged();
        }
    }

    public void UnFixGlyph( char glyph )
    {
        _gameStateWasModified = true;
        glyphStates[glyph] = Glyph.GlyphState.Default;
        if( OnGlyphStateChanged != null ) {
            OnGlyphStateChanged();
        }
    }

    /// <summary>
    /// hintKind is 1-based. Hints are free in a tutorial pack outside multiplayer, and otherwise
    /// kind 3 costs its base price. Other kinds multiply the base by priceMultiplier to the power
    /// of prior uses, capped at 5. With base 10, multiplier 2 and 7 uses, the price is 10 × 2^5 =
    /// 320. The int cast truncates.
    /// </summary>
    public int GetHintPrice( int hintKind )
    {
        if( DataManager.Instance.IsTutorialPack( GameManager.currentPack ) && !GameManager.Instance.multiplayer )
        {
            return 0;
        }
        double mult = 1.0;
        if( hintKind != 3 )
        {
            int powHints = Math.Min( 5, m_hints[hintKind-1] );
            mult = Math.Pow( DataManager.priceMultiplier, powHints );
        }
        return (int)(DataManager.hintBasePrice[hintKind-1]*mult);
    }
}
