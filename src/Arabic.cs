/// <summary>
/// Converts Arabic text from base letters into contextual presentation forms. process and linkText
/// pass a copy of the text to internalLinkText, which rewrites the StringBuilder in place. For each
/// letter it uses CHAR_LINK_TYPE to see whether the letter joins its neighbours, then picks an
/// isolated, final, initial or medial glyph by adding an ArType offset to the base form in
/// LINK_MAP. A lam followed by an alef becomes one ligature glyph, which moves the rest of the text
/// left, and linkText then trims the unused tail. unlinkChar and unlinkLamAlef map presentation
/// forms back to base letters by table lookup.
/// </summary>
public static
class Arabic
{
    /// <summary>
    /// How a letter joins: NONE never joins, BEFORE joins only the preceding letter, DUAL joins
    /// both sides, and CAUSING forces the next letter to join.
    /// </summary>
    private enum Position
    {
        NONE,
        BEFORE,
        DUAL,
        CAUSING
    };
    /// <summary>
    /// The values 0 to 3 are added to a base glyph as offsets, so this order must match the order
    /// of the presentation forms: isolated, final, initial, medial.
    /// </summary>
    private enum ArType
    {
        ISOLATED,
        FINAL,
        INITIAL,
        MEDIAL
    }

    private static char LAM_CHAR = 'ل' ;
    private static char[] LINK_MAP_RANGE = new char[] {'ء','ي'};     //the link map above is started from 'ء' to 'ي'
    /// <summary>
    /// Isolated presentation form of each letter, indexed by the letter's offset from 'ء'. It must
    /// stay aligned entry for entry with CHAR_LINK_TYPE.
    /// </summary>
    private static  char[] LINK_MAP = new char[]
    {
     
        'ﺀ', 'ﺁ', 'ﺃ', 'ﺅ', 'ﺇ', 'ﺉ',
        'ﺍ', 'ﺏ', 'ﺓ', 'ﺕ', 'ﺙ', 'ﺝ', 'ﺡ', 'ﺥ', 'ﺩ', 'ﺫ', 'ﺭ', 'ﺯ', 'ﺱ', 'ﺵ', 'ﺹ', 'ﺽ',
        'ﻁ', 'ﻅ', 'ﻉ', 'ﻍ', 'ػ', 'ؼ', 'ؽ', 'ؾ', 'ؿ', 'ـ', 'ﻑ', 'ﻕ', 'ﻙ', 'ﻝ', 'ﻡ', 'ﻥ',
        'ﻩ', 'ﻭ', 'ﻯ', 'ﻱ'
    };

    private static char[] UNLINK_MAP_RANGE = new char[] { 'ﺀ', 'ﻴ' };   //the unlink map above is started from 'ﺀ'to 'ﻴ'
    private static char[]  UNLINK_MAP = new char[]
    {   
        'ء', 'آ', 'آ', 'أ', 'أ', 'ؤ', 'ؤ', 'إ','إ',
        'ئ', 'ئ', 'ئ', 'ئ', 'ا', 'ا', 'ب', 'ب', 'ب', 'ب', 'ة', 'ة', 'ت', 'ت',
        'ت', 'ت', 'ث', 'ث', 'ث', 'ث', 'ج', 'ج', 'ج', 'ج', 'ح', 'ح', 'ح', 'ح',
        'خ', 'خ', 'خ', 'خ', 'د', 'د', 'ذ', 'ذ', 'ر', 'ر', 'ز', 'ز', 'س', 'س',
        'س', 'س', 'ش', 'ش', 'ش', 'ش', 'ص', 'ص', 'ص', 'ص', 'ض', 'ض', 'ض', 'ض',
        'ط', 'ط', 'ط', 'ط', 'ظ', 'ظ', 'ظ', 'ظ', 'ع', 'ع', 'ع', 'ع', 'غ', 'غ',
        'غ', 'غ', 'ف', 'ف', 'ف', 'ف', 'ق', 'ق', 'ق', 'ق', 'ك', 'ك', 'ك', 'ك',
        'ل', 'ل', 'ل', 'ل', 'م', 'م', 'م', 'م', 'ن', 'ن', 'ن', 'ن', 'ه', 'ه',
        'ه', 'ه', 'و', 'و', 'ى', 'ى', 'ي', 'ي', 'ي', 'ي'
    };

    private static char[] LAMALEF_LINK_MAP_RANGE = new char[] { 'آ' , 'ا' };    // the lamalef link map above is started from 'آ' to 'ا'
    private static char[] LAMALEF_LINK_MAP = new char[]
    { 
            'ﻵ', 'ﻷ', 'ؤ', 'ﻹ', 'ئ', 'ﻻ'
    };

    private static char[] LAMALEF_UNLINK_MAP_RANGE = new char[] { 'ﻵ', 'ﻼ' };   //the lamalef unlink map above is started from 'ﻵ' to 'ﻼ'
    private static char[] LAMALEF_UNLINK_MAP = new char[]
    {
            'آ', 'آ', 'أ', 'أ', 'إ', 'إ', 'ا', 'ا'
    };

    private static bool isAlefChar(char a)
    {
        return (a == 'آ' || a == 'أ' || a == 'إ' || a == 'ا');
    }

    private static bool isLamChar (char a)
    {
            return (a == LAM_CHAR);

    }
    /// <summary>
    /// Indexed by the same offset from 'ء' as LINK_MAP, so it covers every character that
    /// inLinkRange accepts.
    /// </summary>
    static Position[] CHAR_LINK_TYPE =  new Position[]
    {
            Position.NONE, Position.BEFORE, Position.BEFORE, Position.BEFORE, Position.BEFORE, Position.DUAL,   /* 0x621 - 0x626 */
            Position.BEFORE, Position.DUAL, Position.BEFORE, Position.DUAL, Position.DUAL, Position.DUAL,        /* 0x627 - 0x62c */
            Position.DUAL, Position.DUAL, Position.BEFORE, Position.BEFORE, Position.BEFORE, Position.BEFORE,    /* 0x62d - 0x632 */
            Position.DUAL, Position.DUAL, Position.DUAL, Position.DUAL, Position.DUAL, Position.DUAL, 	 /* 0x633 - 0x638 */
            Position.DUAL, Position.DUAL, Position.NONE, Position.NONE, Position.NONE, Position.NONE, /* 0x639 - 0x63e */
           Position.NONE, Position.CAUSING, /* 0x63f - 0x640 */
            Position.DUAL ,Position.DUAL, Position.DUAL, Position.DUAL, Position.DUAL, Position.DUAL,  	/* 0x641 - 0x646 */
            Position.DUAL, Position.BEFORE, Position.DUAL, Position.DUAL             	/* 0x647 - 0x64a */
    };

    

    private static bool isLamAlefChar(char a)
    {
            return  (a >= 'ﻵ' && a <= 'ﻼ');
    }

    private static bool isTransparentChar(char a)
    {
            // 1611 to 1630 is the range of harakat and similar marks, which are skipped when
            // deciding how neighbouring letters join.
            return (a >= 1611 && a<=1630);
    }

    private static bool inLinkRange( char a)
    {
            return (a >= LINK_MAP_RANGE[0] && a <=LINK_MAP_RANGE[1]);
    }

    private static bool inUnlinkRange(char a)
    {
            // Lam-alef ligatures lie outside the main range, so they are accepted separately.
            return (a >= UNLINK_MAP_RANGE[0] && a <= UNLINK_MAP_RANGE[1]) || isLamAlefChar(a);
    }

    private static bool isLinkableBefore(char a)
    {
            if (!inLinkRange(a)) return false;

            Position t = CHAR_LINK_TYPE[a - LINK_MAP_RANGE[0]];
            return (t == Position.BEFORE || t == Position.DUAL || t == Position.CAUSING);
    }

	private static bool isLinkableAfter(char a)
    {
            if (!inLinkRange(a)) return false;

            Position t = CHAR_LINK_TYPE[a - LINK_MAP_RANGE[0]];
            return (t == Position.DUAL || t == Position.CAUSING);
    }

    private static Position getCharLinkType (char a)
    {
            if (!inLinkRange(a))
                    return Position.NONE;

            int i = a - LINK_MAP_RANGE[0];
            return CHAR_LINK_TYPE[i];
    }




    /**
	 * Returns the corresponding char from the link rang depending on:
	 * the char itself
	 * The Position
	 **/
    private static  char  linkChar(char a, ArType b)
    {
            if (!inLinkRange(a))
                    return a;

            int i = a - LINK_MAP_RANGE[0];
            switch (CHAR_LINK_TYPE[i])
            {
            case Position.BEFORE:
                    // A BEFORE letter has only isolated and final forms, so INITIAL (2) becomes
                    // isolated (+0) and MEDIAL (3) becomes final (+1).
                    return (char)(LINK_MAP[i] + ((int)b ) %2);
            case Position.DUAL:
                    // For example, 'ب' is at index 7 and is DUAL, so INITIAL gives LINK_MAP[7] +
                    // 2.
                    return (char) (LINK_MAP[i] + (int)b);
            case Position.NONE:
                    return LINK_MAP[i];
            case Position.CAUSING:
            default:
                    return a;
            }
    }

    private static  char  linkLamAlef(char a, ArType b)
    {
            if (!isAlefChar(a))
                    return a;

            int i = a - LAMALEF_LINK_MAP_RANGE[0];
            // isolated (0) and initial (2) both give the isolated ligature, while final and medial
            // give the final one. Only indices 0, 1, 3 and 5 are reached, because isAlefChar
            // admits only these four letters.
            return (char)( LAMALEF_LINK_MAP[i] + ((int)b%2));
    }

    private static  char  unlinkChar(char a)
    {
            if (!inUnlinkRange(a)) return a;
           int i =  a - UNLINK_MAP_RANGE[0];
           return UNLINK_MAP[i];
    }

    private static char  unlinkLamAlef(char a)
    {
            if (!isLamAlefChar(a)) return a;

           int i = a - LAMALEF_UNLINK_MAP_RANGE[0];
           return LAMALEF_UNLINK_MAP[i];

    }

    private static int internalLinkText(ref System.Text.StringBuilder a)
    {

            // Holds the form chosen for the previous letter. It decides whether the current letter
            // joins backward.
            ArType next_join = ArType.ISOLATED;


           System.Text.StringBuilder s = a;
            // Characters merged away so far by ligatures. Every later write goes to i - alefs_count,
            // which shifts the rest of the text left.
            int alefs_count = 0;
            for (int i = 0; i < s.Length; i++)
            {
                    char current = s[i];
                   
                    if (getCharLinkType(current) == Position.CAUSING)
                    {
                            s[i - alefs_count] = current;
                            // MEDIAL tells the next letter that the one before it joins forward,
                            // so the next letter takes a final or medial form.
                            next_join = ArType.MEDIAL;
                            continue;
                    }

                    // A haraka is copied unchanged and leaves the join state to the next letter.
                    if (isTransparentChar(current))
                    {
                            s[i - alefs_count] = current;
                            continue;
                    }

                    int j = i + 1;
                    // j stops at the first non-haraka after i, or at the last character. When i is
                    // the last character, j equals s.Length.
                    for (; j < s.Length-1 && isTransparentChar(s[j]); j++) ;	// look ahead of the nearest connected char

                    // setting which char should be joined from the current char
                    next_join = (ArType)((next_join == ArType.INITIAL || next_join == ArType.MEDIAL)?1:0);

                    if (j < s.Length )  // the char is not the last char in the string
                    {

                            // deciding if the lam_alef glyph should be set
                            if (isLamChar(current) && isAlefChar(s[j]))
                            {
                                    s[i - alefs_count] = linkLamAlef(s[j], next_join);
                                    // Any harakat between lam and alef are dropped along with the
                                    // alef. Because next_join stays ISOLATED or FINAL, the next
                                    // letter starts unjoined, since an alef never joins forward.
                                    alefs_count += j - i;
                                    i = j;//skip the alef

                                    continue;
                            }

                            //set the next_join
                            if (isLinkableAfter(current) && isLinkableBefore(s[j]))
                                    next_join = next_join | ArType.INITIAL;
                    }
                    s[i - alefs_count] = linkChar(current, next_join);
            }
            // This is the number of trailing positions left unused. For "لا" the loop writes one
            // ligature at index 0 and returns 1.
            return alefs_count;
    }

    private static string linkText(string s)
    {
        if (string.IsNullOrEmpty(s))
        {
            return s;
        }
        System.Text.StringBuilder sb = new System.Text.StringBuilder(s);
        // Cuts off the stale tail left by the leftward shift. In the "لا" example the length drops
        // from 2 to 1.
        sb.Length -= Arabic.internalLinkText(ref sb);
        return sb.ToString();
    }

    public static string process(string str) {
        // Null and empty strings are returned unchanged, before any shaping is done.
        if (string.IsNullOrEmpty(str))
        {
            return str;
        }
        return linkText(str);
    }

}
