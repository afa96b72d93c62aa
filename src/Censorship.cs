using System;

/// <summary>
/// Masks offensive words in texts that other players chose (room names) or that come from the
/// map tables. Each letter of a listed word becomes '*', whatever its case; the rest is kept.
/// </summary>
public static class Censorship
{
	static string[] words = new string[] { "fuck", "shit", "bitch", "cunt", "dick", "nigger", "faggot", "whore", "slut", "asshole" };

	public static string censorText(string text)
	{
		if (string.IsNullOrEmpty(text))
			return text;

		char[] chars = text.ToCharArray();
		foreach (string word in words)
		{
			int at = text.IndexOf(word, StringComparison.OrdinalIgnoreCase);
			while (at >= 0)
			{
				for (int i = 0; i < word.Length; i++)
					chars[at + i] = '*';
				at = text.IndexOf(word, at + word.Length, StringComparison.OrdinalIgnoreCase);
			}
		}
		return new string(chars);
	}
}
