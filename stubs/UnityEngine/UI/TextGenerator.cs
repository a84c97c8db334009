// Stand-in for UnityEngine.TextGenerator / TextGenerationSettings / TextAnchor: word-wraps a string with an
// average glyph width of half the font size (rich-text tags take no room) to count lines and their height.
using System;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public struct TextGenerationSettings
	{
		public int fontSize;
		public Vector2 generationExtents;
	}

	public class TextGenerator
	{
		public int lineCount { get; private set; }

		public bool Populate(string str, TextGenerationSettings settings)
		{
			lineCount = CountLines(str, settings);
			// This is always true in this stub, while Unity's Populate returns false when text
			// generation reports an error.
			return true;
		}

		public float GetPreferredHeight(string str, TextGenerationSettings settings) =>
			CountLines(str, settings) * Math.Max(1, settings.fontSize);

		static int CountLines(string str, TextGenerationSettings settings)
		{
			if (string.IsNullOrEmpty(str)) return 0;
			float glyph = Math.Max(1, settings.fontSize) * 0.5f;
			int perLine = settings.generationExtents.x > 0 ? Math.Max(1, (int)(settings.generationExtents.x / glyph)) : int.MaxValue;
			int lines = 0;
			foreach (string paragraph in Regex.Replace(str, "<[^>]*>", "").Split('\n'))
			{
				int used = 0;
				lines++;
				foreach (string word in paragraph.Split(' '))
				{
					int len = word.Length, need = used == 0 ? len : used + 1 + len;
					if (need <= perLine) { used = need; continue; }
					if (used > 0) lines++;
					lines += (len - 1) / perLine;
					used = len - (len - 1) / perLine * perLine;
				}
			}
			return lines;
		}
	}
}
