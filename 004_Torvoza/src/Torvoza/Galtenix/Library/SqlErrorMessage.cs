/*
 * Holds three read-only texts for an error, each passed through a word-by-word translation once,
 * in the constructor. Null or empty inputs become empty strings, so the properties never return
 * null.
 */
using System.Collections.Generic;
using System.Linq;
using System;
namespace Torvoza.Galtenix.Library
{
	public class SqlErrorMessage
	{
		private readonly string mainDescription;
		private readonly string smallText;
		private readonly string detailedDescription;

		public SqlErrorMessage(string message, string smallText = null, string description = null)
		{
			mainDescription = TranslateIfApplicable(message);
			this.smallText = TranslateIfApplicable(smallText);
			detailedDescription = TranslateIfApplicable(description);
		}

		public string MainDescription { get { return mainDescription; } }
		public string SmallText { get { return smallText; } }
		public string DetailedDescription { get { return detailedDescription; } }

		private string TranslateIfApplicable(string message)
		{
			// Splitting on single spaces keeps empty entries, so repeated spaces survive the
			// rejoin; for example, "a  LANG_X" yields three words.
			if (string.IsNullOrEmpty(message))
				return string.Empty;
			
			var list = new List<string>();
			foreach (var word in message.Split(' '))
			{
				var translatedWord = word;
				// The prefix match ignores case, so "lang_x" is looked up too.
				if (word.StartsWith("LANG_", StringComparison.OrdinalIgnoreCase))
					Languages.Language.TryGetLang(word, out translatedWord);
				list.Add(translatedWord);
			}
			
			return string.Join(" ", list);
		}
	}
}
