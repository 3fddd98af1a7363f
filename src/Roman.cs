/// <summary>
/// Roman numerals for set numbers, e.g. 4 gives "IV".
/// </summary>
public static class Roman {
	static readonly int[] values = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
	static readonly string[] numerals = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };

	public static string ToRoman(int number) {
		string result = string.Empty;
		for (int i = 0; i < values.Length; i++) {
			while (number >= values[i]) {
				result += numerals[i];
				number -= values[i];
			}
		}
		return result;
	}
}
