using System;
using System.IO;
using System.Text;

/// <summary>
/// Defines a mapping between unicode characters and bidi types as
/// defined by the Unicode Bidi Algorithm, loaded from a binary table
/// file of (index, type) entries.
/// See http://unicode.org/reports/tr9/ for the full specification of
/// the Bidi Algorithm.
/// </summary>
public class BidiCharmap
{
    /// <summary>
    /// Codes run from TYPE_MIN to TYPE_MAX with no gaps; LRI is 19 and RLI is 20 even though RLI is
    /// listed first.
    /// </summary>
    private const sbyte L = 0;
    private const sbyte LRE = 1;
    private const sbyte LRO = 2;
    private const sbyte R = 3;
    private const sbyte AL = 4;
    private const sbyte RLE = 5;
    private const sbyte RLO = 6;
    private const sbyte PDF = 7;
    private const sbyte EN = 8;
    private const sbyte ES = 9;
    private const sbyte ET = 10;
    private const sbyte AN = 11;
    private const sbyte CS = 12;
    private const sbyte NSM = 13;
    private const sbyte BN = 14;
    private const sbyte B = 15;
    private const sbyte S = 16;
    private const sbyte WS = 17;
    private const sbyte ON = 18;
    private const sbyte RLI = 20;
    private const sbyte LRI = 19;
    private const sbyte FSI = 21;
    private const sbyte PDI = 22;
    private const sbyte TYPE_MIN = 0;
    private const sbyte TYPE_MAX = 22;

    /*
     * The name of this char map
     */
    protected string name;

    /// <summary>
    /// The file is a run of 5-byte entries: a 4-byte index, then a 1-byte type. A 50-byte file
    /// gives 10 entries.
    /// </summary>
    public BidiCharmap(String filename)
    {
        using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
        {
            // Entries must be sorted by ascending index, because lookups use a binary search over
            // them.
            newind = new int[fs.Length/5];
            newmap = new sbyte[fs.Length/5];
            using (BinaryReader br = new BinaryReader(fs, new ASCIIEncoding()))
            {
                int i = 0;
                // A file whose length is not a multiple of 5 fails on the last partial entry.
                while (br.BaseStream.Position != br.BaseStream.Length)
                {
                    int idx = br.ReadInt32();
                    sbyte value = br.ReadSByte();

                    newind[i] = idx;
                    newmap[i] = value;
                    i++;
                }
            }
        }
    }
    /*
     * Array of abbreviations (in display order) for the bidi
     * types mapped by this map.
     */
    private static readonly String[] typenames = Bidi.typenames;

    /**
     * Maps a String to its Bidi codes.
     * @param str the String to be converted to codes
     * @return a byte array containing the byte codes
     */
    public sbyte[] getCodes(String str)
    {
        return getCodes(str.ToCharArray());
    }

    /**
     * Maps an array of characters to Bidi codes
     * @param chars the char[] to be converted to codes
     * @return a byte array containing the byte codes
     */
    public sbyte[] getCodes(char[] chars)
    {
        return getCodes(chars, 0, chars.Length);
    }


    /**
     * Maps an array of characters to Bidi codes
     * @param chars the char[] to be converted to codes
     * @param charstart starting position in chars
     * @param count the number of characters to convert to codes
     * @return a byte array containing the byte codes
     */
    public sbyte[] getCodes(char[] chars, int charstart, int count)
    {
        sbyte[] codes = new sbyte[count];
        convert(chars, charstart, codes, 0, count);

        return codes;
    }

    /**
     * Returns the name of this map
     */
    public String getName()
    {
        return name;
    }

    /// <summary>
    /// Comma, hyphen and space are written as words. Other printable ASCII (33–126) is written as
    /// is. Anything else is written in hex, so 1488 becomes 0x5D0.
    /// </summary>
    protected static void dumpChar(int i, StreamWriter w)
    {
        char c = (char)i;
        if (c == ',')
        {
            w.Write("[comma]");
        }
        else if (c == '-')
        {
           w.Write("[hyphen]");
        }
        else if (c == ' ')
        {
            w.Write("[space]");
        }
        else if (i > 32 && i < 127)
        {
            w.Write(c);
        }
        else
        {
            w.Write("0x" + i.ToString("X"));
        }

    }
    int[] newind;
    sbyte[] newmap;

    /// <summary>
    /// Each entry sets the type from its index up to the next entry's index. With entries at 0x41
    /// and 0x5B, 0x50 takes the 0x41 entry's type.
    /// </summary>
    private sbyte getMappedChar(int index)
    {
        int pos = Array.BinarySearch(newind, index);

        if (pos < 0)
        {
            pos = ~pos;
            // Characters below the first entry's index get 0, the L code.
            if (pos == 0)
            {
                return 0;
            }
            else if (pos > newind.Length)
            {
                return newmap[newind.Length - 1];
            }
            // When there is no exact match, the type comes from the nearest entry below.
            return newmap[pos - 1];
        }
        return newmap[pos];
    }
    /**
     * Dump the name of this map (for diagnostics) to given writer.
     * @param w writer to which information is dumped.
     */
    public void dumpInfo(StreamWriter w)
    {
        w.Write(name);
        w.WriteLine();
        w.WriteLine("");
    }

    /**
     * Converts an array of characters to Bidi codes
     * @param chars the character array to convert
     * @param charStart the starting position for chars
     * @param codes an array to receive the converted values
     * @param codeStart the starting posn for the codes array
     * @param count the number of characters to convert
     */
    public void convert(char[] chars, int charStart, sbyte[] codes, int codeStart, int count)
    {
        // Reads chars[charStart..charStart+count) and writes codes[codeStart..]. Neither range is
        // checked here, so an overrun throws.
        for (int i = 0; i < count; i++)
        {
            codes[codeStart + i] = getMappedChar(chars[charStart + i]);
        }
    }


    /**
     * Dumps byte codes to a writer
     * @param w the writer to dump information to
     * @param codes the bytes to dump
     */
    public void dumpCodes(StreamWriter w, sbyte[] codes)
    {
        StringBuilder result = new StringBuilder();
        result.Append("[");
        foreach (sbyte code in codes)
        {
            // Each code is used as an index into typenames, so it must lie within that array.
            result.Append(code + " " + typenames[code] + ", ");
        }
        // Drops the trailing ", ", which is only there when at least one code was written.
        if (codes.Length > 0)
        {
            result.Length = result.Length - 2;
        }
        result.Append("]");
        w.WriteLine(result.ToString());
    }
}
