// Arabic text turned into what the engine draws left to right.
public class ArabicTextUtil {
	// show_tashkeel keeps the vowel marks; line_length of 0 or less keeps each line whole. Null or empty text gives "".
	public static string get_text(string text, RTLService.RTL.NumberFormat number_format, bool show_tashkeel, int line_length) {
		return RTLService.RTL.Convert(text, number_format, show_tashkeel, line_length);
	}

	public static string get_text(string text) {
		return get_text(text, RTLService.RTL.NumberFormat.English, false, 0);
	}
}
