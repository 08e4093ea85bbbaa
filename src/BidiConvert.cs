/*
 * Reorders text from logical to display order using Bidi and two tables from StreamingAssets. The
 * first Instance access builds the only instance and reads both files, and later calls reuse them.
 * Convert splits text into paragraphs and converts each one on its own. ConvertParagraph builds
 * three arrays indexed like the string and passes them to Bidi.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

public class BidiConvert
{
		private static BidiConvert instance;
		private BidiCharmap charmap;
		private BidiBracketMap bracketmap;
		/// <summary>
		/// The same base direction is passed to every Bidi run.
		/// </summary>
		private sbyte baseDirection = Bidi.implicitEmbeddingLevel;

		private BidiConvert (string symFileName, string braFileName)
		{
				charmap = new BidiCharmap (symFileName);
				bracketmap = new BidiBracketMap (braFileName);
		}

		public static BidiConvert Instance {
				get {
						if (instance == null) {
								instance = new BidiConvert (Path.Combine(Application.streamingAssetsPath, "unicodesym.txt"), Path.Combine(Application.streamingAssetsPath, "unicodebra.txt"));
						}
						return instance;
				}
		}

		public string ConvertParagraph (string str)
		{
				if (string.IsNullOrEmpty (str)) {
						return str;
				}

				StringBuilder strg = new StringBuilder ();
				sbyte[] bidicodes = this.charmap.getCodes (str);
				sbyte[] brackettypes = this.bracketmap.getBracketTypes (str);
				int[] bracketvalues = this.bracketmap.getBracketValues (str);

				Bidi bidi = new Bidi (bidicodes, brackettypes, bracketvalues, this.baseDirection);
				// A single line break at the paragraph's length treats the whole paragraph as one
				// line. Output position i takes the character at index farr[i].
				int[] farr = bidi.getReordering (new int[] { bidicodes.Length });
				for (int i = 0; i < str.Length; i++) {
						strg.Append (str [farr [i]]);
				}
				return strg.ToString ();
		}

		public string Convert (string str)
		{
				if (string.IsNullOrEmpty (str)) {
						return str;
				}
				// Text separated by other line endings stays in one paragraph.
				String[] paras = str.Split (new String[]{Environment.NewLine}, StringSplitOptions.None);
				for (int i = 0; i < paras.Length; i++) {
						paras [i] = ConvertParagraph (paras [i]);
				}
				return String.Join (Environment.NewLine, paras);
		}
}
