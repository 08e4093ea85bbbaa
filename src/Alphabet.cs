/*
 * Supplies the uppercase letter set for a language code: 26 Latin letters for "en" and 32 Cyrillic
 * letters for "ru". Any other code leaves letters null. GameState builds its letter mapping from
 * this array.
 */
using System.Collections.Generic;

public class Alphabet
{
    private char[] m_letters;
    static Dictionary<string, int> rx;

    public Alphabet( string code )
    {
        switch( code )
        {
        case "en":
            m_letters = new char[]{ 'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J', 'K', 'L', 'M', 'N', 'O', 'P', 'Q', 'R', 'S', 'T', 'U', 'V', 'W', 'X', 'Y', 'Z' };
            break;
        case "ru":
            m_letters = new char[]{ 'Й', 'Ц', 'У', 'К', 'Е', 'Н', 'Г', 'Ш', 'Щ', 'З', 'Х', 'Ъ', 'Ф', 'Ы', 'В', 'А', 'П', 'Р', 'О', 'Л', 'Д', 'Ж', 'Э', 'Я', 'Ч', 'С', 'М', 'И', 'Т', 'Ь', 'Б', 'Ю' };
            break;
        }
    }
    
    public char[] letters
    {
        get
        {
            return m_letters;
        }
    }
}
