/*
 * Loads a binary table of bracket records from a file into two dictionaries, then answers
 * per-character lookups and builds per-string arrays. Each record is read as a character, its
 * paired character and a signed type byte, so a character's type and its pair are set together.
 * getBracketTypes and getBracketValues produce arrays indexed like the input string.
 */
using System.IO;
using System.Collections.Generic;

public class BidiBracketMap				
{
		Dictionary<char, sbyte> types;
		Dictionary<char, char> pairs;

		public BidiBracketMap (string filename)
		{
				this.types = new Dictionary<char, sbyte> ();
				this.pairs = new Dictionary<char, char> ();

				char ch, pair;
				sbyte type;
				using (FileStream fs = new FileStream (filename, FileMode.Open, FileAccess.Read)) {
						using (BinaryReader br = new BinaryReader (fs, new System.Text.ASCIIEncoding ())) {
								// Records are read until the stream ends; a truncated last record
								// makes ReadChar or ReadByte throw EndOfStreamException.
								while (br.BaseStream.Position != br.BaseStream.Length)
								{
										ch = br.ReadChar ();
										pair = br.ReadChar ();
										// A character listed twice keeps its last record.
										pairs[ch] = pair;
										type = (sbyte)br.ReadByte ();
										types[ch] = type;
								}
						}
				}

		}

		public sbyte getBracketType (char ch)
		{
				// Characters absent from the file get type 0.
				if (!types.ContainsKey (ch)) {
						return 0;
				}

				return types[ch];
		}

		public char getPairedBracket (char ch)
		{
				// Throws KeyNotFoundException for a character that is not in the file.
				return pairs[ch];
		}

		public int[] getBracketValues (string str)
		{
				int[] retva = new int[str.Length];
				for (int i = 0; i < str.Length; i++) {
						// Each value is the character's UTF-16 code unit, for example '(' gives
						// 40.
						retva[i] = (int)str[i];
				}
				return retva;
		}

		public sbyte[] getBracketTypes (string str)
		{
				sbyte[] retva = new sbyte[str.Length];
				for (int i = 0; i < str.Length; i++) {
						retva[i] = getBracketType (str[i]);
				}
				return retva;
		}
}
