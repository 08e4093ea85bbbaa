/*
 * A text sprite holding one character: text reads the first character, or '\0' when empty, and
 * writes only when that character differs, so "ab" set to 'a' stays "ab".
 */
using UnityEngine;
using Evrerel.Interface;

public class Glyph : SpriteText
{
    public enum GlyphState
    {
        Default,
        Selected,
        Fixed,
        Solved
    }
    
    public char text 
    {
        get
        {
            if (Text.Length == 0)
                return '\0';
            return Text[0];
        }
        set
        {
            if (Text.Length == 0 || Text[0] != value)
                Text = value.ToString();
        }
    }
    
}
