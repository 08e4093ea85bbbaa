// Stand-in for the Unicode Bidi reference implementation (not the real one): the reordering in its plainest form. Explicit embeddings, isolates and bracket pairs are not handled (they count as neutrals).
public class Bidi {
	public const sbyte implicitEmbeddingLevel = -1;

	// Indexed by the type values BidiCharmap uses.
	public static readonly string[] typenames = {
		"L", "LRE", "LRO", "R", "AL", "RLE", "RLO", "PDF", "EN", "ES", "ET", "AN",
		"CS", "NSM", "BN", "B", "S", "WS", "ON", "LRI", "RLI", "FSI", "PDI"
	};

	const sbyte L = 0, R = 3, AL = 4, EN = 8, ES = 9, ET = 10, AN = 11, CS = 12, NSM = 13, B = 15, S = 16, WS = 17, ON = 18;

	readonly sbyte[] initialTypes;
	readonly sbyte paragraphLevel;
	readonly sbyte[] levels;

	public Bidi(sbyte[] types, sbyte[] pairTypes, int[] pairValues, sbyte paragraphEmbeddingLevel) {
		initialTypes = types;
		int n = types.Length;
		paragraphLevel = paragraphEmbeddingLevel;
		if (paragraphLevel == implicitEmbeddingLevel) {
			paragraphLevel = 0;
			for (int i = 0; i < n; i++) {
				if (types[i] == L) {
					break;
				}
				if (types[i] == R || types[i] == AL) {
					paragraphLevel = 1;
					break;
				}
			}
		}
		sbyte e = (paragraphLevel & 1) == 0 ? L : R;

		// Weak types: NSM takes the type before it, EN after AL becomes AN, AL becomes R,
		// a single separator between like numbers joins them, ET next to EN becomes EN,
		// other separators become neutral, EN after L becomes L.
		sbyte[] t = (sbyte[])types.Clone();
		sbyte prev = e;
		sbyte strong = e;
		for (int i = 0; i < n; i++) {
			if (t[i] == NSM) {
				t[i] = prev;
			}
			if (t[i] == L || t[i] == R || t[i] == AL) {
				strong = t[i];
			} else if (t[i] == EN && strong == AL) {
				t[i] = AN;
			}
			prev = t[i];
		}
		for (int i = 0; i < n; i++) {
			if (t[i] == AL) {
				t[i] = R;
			}
		}
		for (int i = 1; i < n - 1; i++) {
			if ((t[i] == ES && t[i - 1] == EN && t[i + 1] == EN) || (t[i] == CS && (t[i - 1] == EN || t[i - 1] == AN) && t[i + 1] == t[i - 1])) {
				t[i] = t[i - 1];
			}
		}
		for (int i = 0; i < n; i++) {
			if (t[i] != ET) {
				continue;
			}
			int end = i;
			while (end < n && t[end] == ET) {
				end++;
			}
			sbyte to = (i > 0 && t[i - 1] == EN) || (end < n && t[end] == EN) ? EN : ON;
			for (; i < end; i++) {
				t[i] = to;
			}
		}
		for (int i = 0; i < n; i++) {
			if (t[i] == ES || t[i] == CS) {
				t[i] = ON;
			}
		}
		strong = e;
		for (int i = 0; i < n; i++) {
			if (t[i] == L || t[i] == R) {
				strong = t[i];
			} else if (t[i] == EN && strong == L) {
				t[i] = L;
			}
		}

		// Neutrals: a run takes the direction on both sides when they agree (numbers count as R),
		// else the embedding direction.
		for (int i = 0; i < n; i++) {
			if (IsStrongOrNumber(t[i])) {
				continue;
			}
			int end = i;
			while (end < n && !IsStrongOrNumber(t[end])) {
				end++;
			}
			sbyte before = i == 0 ? e : Direction(t[i - 1]);
			sbyte after = end == n ? e : Direction(t[end]);
			sbyte to = before == after ? before : e;
			for (; i < end; i++) {
				t[i] = to;
			}
			i--;
		}

		levels = new sbyte[n];
		for (int i = 0; i < n; i++) {
			sbyte level = paragraphLevel;
			if ((level & 1) == 0) {
				level += (sbyte)(t[i] == R ? 1 : t[i] == L ? 0 : 2);
			} else if (t[i] != R) {
				level++;
			}
			levels[i] = level;
		}
	}

	static bool IsStrongOrNumber(sbyte type) {
		return type == L || type == R || type == EN || type == AN;
	}

	static sbyte Direction(sbyte type) {
		return type == L ? L : R;
	}

	// For each line: separators and trailing white space go back to the paragraph level, then
	// runs are reversed from the highest level down to the lowest odd level.
	// The result maps each display position to the index it shows.
	public int[] getReordering(int[] linebreaks) {
		int[] order = new int[levels.Length];
		int start = 0;
		foreach (int limit in linebreaks) {
			sbyte[] line = new sbyte[limit - start];
			for (int i = start; i < limit; i++) {
				sbyte type = initialTypes[i];
				line[i - start] = type == B || type == S ? paragraphLevel : levels[i];
				order[i] = i;
			}
			for (int i = limit - 1; i >= start && (initialTypes[i] == WS || initialTypes[i] == B || initialTypes[i] == S); i--) {
				line[i - start] = paragraphLevel;
			}
			int highest = 0;
			int lowestOdd = sbyte.MaxValue;
			foreach (sbyte level in line) {
				if (level > highest) {
					highest = level;
				}
				if ((level & 1) != 0 && level < lowestOdd) {
					lowestOdd = level;
				}
			}
			for (int level = highest; level >= lowestOdd; level--) {
				for (int i = 0; i < line.Length; i++) {
					if (line[i] < level) {
						continue;
					}
					int end = i;
					while (end < line.Length && line[end] >= level) {
						end++;
					}
					System.Array.Reverse(order, start + i, end - i);
					i = end;
				}
			}
			start = limit;
		}
		return order;
	}
}
