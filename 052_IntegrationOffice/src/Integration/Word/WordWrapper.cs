using System;
using Integration.Languages;

namespace Integration.Word
{
	public class WordWrapper : IWordWrapper
	{
		/// <summary>
		/// Identifier
		/// </summary>
		private dynamic wordApp;

		/// <summary>
		/// Range to work with
		/// </summary>
		private dynamic oRange;

		/// <summary>
		/// Document
		/// </summary>
		private dynamic oDocument;

		/// <summary>
		/// Is Word Installed
		/// </summary>
		/// <returns></returns>
		public bool IsInstalled()
		{
			return Type.GetTypeFromProgID("Word.Application") != null;
		}

		/// <summary>
		/// Realease all COM objects
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Adds a paragraph.
		/// </summary>
		/// <param name="text">Text.</param>
		public void AddParagraphToRange(string text)
		{
			AppendText(text);

			oRange.InsertParagraphAfter();
		}
		/// <summary>
		/// Appends boldt ext.
		/// </summary>
		/// <param name="text">Text.</param>
		public void AppendBoldText(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return;
			}

			//select last range and BOLD it	
			int iStart = oRange.End;

			AppendText(text);

			int iEnd = oRange.End;

			dynamic oBoldRange = oDocument.Range(iStart, iEnd);
			// The appended text runs from the old range end to the new one; bolding that span
			// marks exactly the inserted characters.
			oBoldRange.Bold = 1;

			//de-select last range
			iStart = iEnd - 1;
			// Only the last character of the span is reset, so the insertion point after the bold
			// text does not carry bold into the next appended text.
			oBoldRange = oDocument.Range(iStart, iEnd);

			oBoldRange.Bold = 0;
		}

		/// <summary>
		/// Appends the header.
		/// </summary>
		/// <param name="text">Text.</param>
		/// <param name="style">Style.</param>
		public void AppendHeader(string text, int style)
		{
			// Collapse mode 0 moves the range to its end, so the heading text lands after existing
			// content.
			object wdCollapseEnd = 0;

			oRange.Collapse(ref wdCollapseEnd);

			AppendText(text);

			object wdStyleHeading = style;

			oRange.Style = wdStyleHeading;

			//empty line to make space between paragraph
			AddParagraphToRange(string.Empty);

			oRange.Collapse(ref wdCollapseEnd);
		}

		/// <summary>
		/// Appends the text.
		/// </summary>
		/// <param name="text">Text.</param>
		public void AppendText(string text)
		{
			oRange.InsertAfter(text); 
		}

		/// <summary>
		/// Begins the range.
		/// </summary>
		public void BeginRange()
		{
			// BeginRange must run after Start and before any Append or table call, which all use
			// this range.
			oRange = wordApp.Selection.Range;
		}

		/// <summary>
		/// Fills the header footer.
		/// </summary>
		/// <param name="headerText">Header text.</param>
		/// <param name="footerText">Footer text.</param>
		public void FillHeaderFooter(string headerText, string footerText)
		{
			dynamic sections = oDocument.Sections;
			// Collections here are indexed from 1; only the first section's primary header and
			// footer are filled.
			dynamic section = sections[1];

			if (!string.IsNullOrEmpty(headerText))
			{
				dynamic headers = section.Headers;
				dynamic header = headers[1];
				dynamic headerRange = header.Range;

				headerRange.Text = headerText;

				ComHelper.FreeComObjects(headers, header, headerRange);
			}

			if (!string.IsNullOrEmpty(footerText))
			{
				dynamic footers = section.Footers;
				dynamic footer = footers[1];
				dynamic footerRange = footer.Range;

				footerRange.Text = footerText;
				ComHelper.FreeComObjects(footers, footer, footerRange);
			}

			ComHelper.FreeComObjects(sections, section);
		}

		/// <summary>
		/// Takes the range and convert it to table.
		/// </summary>
		/// <param name="separator">Separator.</param>
		/// <param name="format">Format.</param>
		/// <param name="autofit">If set to <c>true</c> autofit.</param>
		public void RangeToTable(string separator, int format, bool autofit)
		{
			object paraSeparator;

			if (separator == "\t")
			{
				// A tab separator is sent as the numeric code 1; any other separator string is
				// passed to ConvertToTable unchanged.
				paraSeparator = 1;
			}
			else
			{
				paraSeparator = separator;
			}
			object wdTableFormat = format;

			// The autofit flag drives both the default table behaviour and the autofit setting, so
			// one flag turns both on or both off.
			object applyBorders = autofit ? 1 : 0;
			object autoFit = autofit ? 1 : 0;

			oRange.ConvertToTable(Separator: paraSeparator,
								  Format: wdTableFormat,
								  DefaultTableBehavior: applyBorders,
								  AutoFit: autoFit);
		}

		/// <summary>
		/// Shows the MS Word application
		/// </summary>
		public void Show()
		{
			wordApp.Visible = true;
		}

		/// <summary>
		/// Starts the MS Word application
		/// </summary>
		/// <exception cref="Integration.Word.WordWrapperException"></exception>
		/// <exception cref="Integration.Word.WordWrapperException"></exception>
		public virtual void Start()
		{
			if (!IsInstalled())
			{
				throw new WordWrapperException(Language.GetLang("LANG_ERROR_STARTING_WORD"));
			}

			try
			{
				Type wordType = Type.GetTypeFromProgID("Word.Application");
				wordApp = Activator.CreateInstance(wordType);


				// Reading Version is the first call on the new instance, so a server that started
				// but does not answer fails here as a COMException.
				var version = wordApp.Version;
			}
			catch (System.Runtime.InteropServices.COMException ex) //fails creating Word.Application with error port not ready
			{
				throw new WordWrapperException(Language.GetLang("LANG_ERROR_STARTING_WORD"), ex);
			}
			try
			{
				wordApp.Documents.Add();
				oDocument = wordApp.ActiveDocument;
			}
			catch (Exception ex)
			{
				// Only cast and COM failures become WordWrapperException; any other exception is
				// rethrown with its own stack.
				if(ex is InvalidCastException ||
					ex is System.Runtime.InteropServices.COMException)
				{
					throw new WordWrapperException(Language.GetLang("LANG_ERROR_STARTING_WORD"), ex);
				}
				else
				{
					throw;
				}
			}

			if (oDocument == null)
			{
				throw new WordWrapperException(Language.GetLang("LANG_ERROR_STARTING_WORD"));
			}
		}

		/// <summary>
		/// Quits the MS Word application.
		/// </summary>
		/// <param name="force">If set to <c>true</c> quits without saving changes.</param>
		public void Quit(bool force)
		{
			// Quit receives the inverse of force: force true passes false, so the processor closes
			// without saving; force false passes true and saves changes.
			wordApp.Quit(!force);
		}

		/// <summary>
		/// Releases the specified disposing.
		/// </summary>
		/// <param name="disposing">If set to <c>true</c> disposing.</param>
		protected virtual void Dispose(bool disposing)
		{
			ReleaseWordObjects();
			ComHelper.CleanComObjects();
		}

		/// <summary>
		/// Releases the word objects.
		/// </summary>
		private void ReleaseWordObjects()
		{
			// The range goes first, then the document, then the application, so child objects are
			// released before the object that owns them.
			ComHelper.FreeComObject(oRange);
			oRange = null;

			ComHelper.FreeComObject(oDocument);
			oDocument = null;

			ComHelper.FreeComObject(wordApp);
			wordApp = null;
		}

	}
}
