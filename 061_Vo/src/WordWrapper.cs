using System;
using System.Runtime.InteropServices;
using Vulcan;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]

public partial class WordWrapper
{
	protected Microsoft.Office.Interop.Word.Application oApplication;
	protected Microsoft.Office.Interop.Word.Document oDocument;
	protected Microsoft.Office.Interop.Word.Range oRange;
	protected ProgressBarMLDialog oProgress;

	/// <summary>
	/// adds text to the end of the range, then adds a paragraph
	/// </summary>
	public virtual void AddParagraphToRange(string c)
	{
		this.AppendText(c);

		// Each paragraph ends a line, and that line becomes a table row in RangeToTable.
		this.oRange.InsertParagraphAfter();
	}

	public virtual void AppendProgress(string cText)
	{
		oProgress.AppendProgress(cText);
	}

	/// <summary>
	/// Simply inserts the text after the range, doesn't add a paragraph
	/// </summary>
	public virtual void AppendText(string c)
	{
		oRange.InsertAfter(c);
	}

	public virtual void BeginRange(params Vulcan.__Usual[] args)
	{
		// The range starts at the current selection, so every later insert goes after that point.
		oRange = oApplication.Selection.Range;
	}

	public virtual void FillHeaderFooter(string cHeaderText, string cFooterText)
	{
		Microsoft.Office.Interop.Word.Section oSection;
		Microsoft.Office.Interop.Word.HeadersFooters oHeadersFooters;
		Microsoft.Office.Interop.Word.HeaderFooter oHeaderFooter;
		Microsoft.Office.Interop.Word.Range oTitleRange;
		Microsoft.Office.Interop.Word.Sections oSections;

		oSections = oDocument.Sections;
		// Sections are indexed from one, so only the first section's header and footer are filled.
		oSection = oSections[1];
		// An empty text leaves that header or footer as it is.
		if (!VulcanRTFuncs.Functions.Empty(cHeaderText))
		{
			oHeadersFooters = oSection.Headers;
			oHeaderFooter = oHeadersFooters[Microsoft.Office.Interop.Word.WdHeaderFooterIndex.wdHeaderFooterPrimary];
			oTitleRange = oHeaderFooter.Range;
			// Setting Text replaces the whole primary header content.
			oTitleRange.Text = cHeaderText;
		}

		if (!VulcanRTFuncs.Functions.Empty(cFooterText))
		{
			oHeadersFooters = oSection.Footers;
			oHeaderFooter = oHeadersFooters[Microsoft.Office.Interop.Word.WdHeaderFooterIndex.wdHeaderFooterPrimary];
			oTitleRange = oHeaderFooter.Range;
			oTitleRange.Text = cFooterText;
		}
	}

	/// <summary>
	/// This closes the progress dialog and frees the references to the Word objects
	/// </summary>
	public virtual void CleanUp(params Vulcan.__Usual[] args)
	{
		// oProgress is used without a null check, so it must be set before CleanUp.
		oProgress.EndDialog(1);

		oRange = null;
		oDocument = null;
		// Only the references are cleared; nothing here closes the Word application or the
		// document.
		oApplication = null;
	}

	/// <summary>
	/// I make Word visible to show the document
	/// </summary>
	public virtual void Show(params Vulcan.__Usual[] args)
	{
		oApplication.Visible = true;
	}
}
