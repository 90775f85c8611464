using UnityEngine;

/**
 * Wrap a text to enhance readability, reflecting the difference between
 * a writing intended for paper and the one for screen.
 */
public class SimpleTextWrap
{
	/// <summary>
	/// Line width used when no width is passed.
	/// </summary>
	public static int	charPerLineDefault	= 32;
		
	public SimpleTextWrap() {
	}
	
	/// <summary>
	/// A negative width means the default; a negative first-line width means the per-line width.
	/// </summary>
	public static string Wrap(string inputStr, int charPerLine = -1, int charFirstLine = -1)
	{
		if (charPerLine < 0) {
			charPerLine = charPerLineDefault;
		}
		if (charFirstLine < 0) {
			charFirstLine = charPerLine;
		}
		// Words are packed from the start, so the first-line width applies to the first line.
		string[]				words				= inputStr.Split(new char[] { ' ' });
		System.Text.StringBuilder	sb					= new System.Text.StringBuilder();
		var							firstWord			= 0;
		var							charPerCurrentLine	= charFirstLine;
		var							charCurrentLine		= words[0].Length;
		for (int i = 1; i < words.Length; i++) {
			// The +1 counts the separating space.
			if (charCurrentLine + words[i].Length + 1 > charPerCurrentLine) {
				for (int j = firstWord; j < i; j++) {
					sb.Append(words[j]);
					sb.Append(' ');
					Debug.Log(sb);
				}
				sb.Append('\n');
				charCurrentLine = 0;
				firstWord = i;
				charPerCurrentLine = charPerLine;
			}
			charCurrentLine += words[i].Length + 1;
		}
		// The leftover trailing words form the final block; each word keeps a trailing space.
		if (charCurrentLine != 0) {
			for (int i = firstWord; i < words.Length; i++) {
				sb.Append(words[i]);
				sb.Append(' ');
			}				
		}
		return sb.ToString();
	}
}
