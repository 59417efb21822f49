// Stand-in for the RTLService Arabic text library: joins Arabic letters in their presentation forms and orders each line for left-to-right display.
using System.Collections.Generic;
using System.Text;

namespace RTLService {
	public class RTL {
		public enum NumberFormat { English, Arabic }

		public static string Convert(string text, NumberFormat number_format, bool show_tashkeel, int line_length) {
			if (string.IsNullOrEmpty(text)) return string.Empty;
			StringBuilder clean = new StringBuilder();
			foreach (char c in text.Replace("\r", "")) {
				if (!show_tashkeel && c >= '\u064B' && c <= '\u0652') continue;
				int digit = char.IsDigit(c) ? (int)char.GetNumericValue(c) : -1;
				clean.Append(digit < 0 ? c : (char)((number_format == NumberFormat.Arabic ? '\u0660' : '0') + digit));
			}
			List<string> lines = wrap(clean.ToString(), line_length);
			for (int i = 0; i < lines.Count; i++) lines[i] = reorder(shape(lines[i]));
			return string.Join("\n", lines);
		}

		// Greedy word wrap of each paragraph.
		static List<string> wrap(string text, int line_length) {
			List<string> lines = new List<string>();
			foreach (string paragraph in text.Split('\n')) {
				if (line_length <= 0) { lines.Add(paragraph); continue; }
				string line = null;
				foreach (string word in paragraph.Split(' ')) {
					if (line == null) line = word;
					else if (line.Length + 1 + word.Length > line_length) { lines.Add(line); line = word; }
					else line += " " + word;
				}
				lines.Add(line);
			}
			return lines;
		}

		// Forms in U+FE80.. per letter: 1 isolated only, 2 isolated and final (joins the previous letter only), 4 all (isolated, final, initial, medial).
		static int form_count(char c) {
			if (c >= '\u0621' && c <= '\u063A') return "12222424244444222244444444"[c - '\u0621'] - '0';
			if (c >= '\u0641' && c <= '\u064A') return "4444444224"[c - '\u0641'] - '0';
			return 0;
		}

		static char isolated_form(char c) {
			int code = 0xFE80;
			for (char k = '\u0621'; k < c; k++) code += form_count(k);
			return (char)code;
		}

		static bool joins_next(char c) { return form_count(c) == 4 || c == '\u0640'; }
		static bool joins_previous(char c) { return form_count(c) >= 2 || c == '\u0640'; }

		// Index of the nearest character that is not a vowel mark, or -1.
		static int neighbour(string line, int i, int step) {
			for (i += step; i >= 0 && i < line.Length; i += step) if (line[i] < '\u064B' || line[i] > '\u0652') return i;
			return -1;
		}

		static string shape(string line) {
			StringBuilder shaped = new StringBuilder();
			for (int i = 0; i < line.Length; i++) {
				char c = line[i];
				int count = form_count(c);
				if (count < 2) { shaped.Append(count == 1 ? isolated_form(c) : c); continue; }
				int previous = neighbour(line, i, -1), next = neighbour(line, i, 1);
				bool joined_before = previous >= 0 && joins_next(line[previous]);
				int alef = next < 0 ? -1 : "\u0622\u0623\u0625\u0627".IndexOf(line[next]);
				if (c == '\u0644' && alef >= 0) {
					// Lam-alef ligature, isolated or final; the lam's marks follow it.
					shaped.Append((char)(0xFEF5 + 2 * alef + (joined_before ? 1 : 0))).Append(line, i + 1, next - i - 1);
					i = next;
					continue;
				}
				bool joined_after = count == 4 && next >= 0 && joins_previous(line[next]);
				shaped.Append((char)(isolated_form(c) + (joined_before ? (joined_after ? 3 : 1) : (joined_after ? 2 : 0))));
			}
			return shaped.ToString();
		}

		static bool is_arabic(char c) {
			return (c >= '\u0600' && c <= '\u06FF') || (c >= '\u0750' && c <= '\u077F') || (c >= '\uFB50' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF');
		}

		// Numbers and Latin words read left to right.
		static bool is_left_to_right(char c) { return char.IsDigit(c) || (char.IsLetter(c) && !is_arabic(c)); }

		// The line reversed, keeping runs of Latin and digits (with what lies between them) in order and mirroring brackets.
		static string reorder(string line) {
			List<string> pieces = new List<string>();
			for (int i = 0; i < line.Length; i++) {
				if (is_left_to_right(line[i])) {
					int end = i;
					for (int j = i + 1; j < line.Length && (is_left_to_right(line[j]) || !is_arabic(line[j])); j++) if (is_left_to_right(line[j])) end = j;
					pieces.Add(line.Substring(i, end - i + 1));
					i = end;
				} else {
					// A letter keeps its vowel marks after it.
					int bracket = "()[]{}<>".IndexOf(line[i]), end = neighbour(line, i, 1);
					if (end < 0) end = line.Length;
					pieces.Add((bracket < 0 ? line[i] : ")(][}{><"[bracket]) + line.Substring(i + 1, end - i - 1));
					i = end - 1;
				}
			}
			pieces.Reverse();
			return string.Concat(pieces);
		}
	}
}
