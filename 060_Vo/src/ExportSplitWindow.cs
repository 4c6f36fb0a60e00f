/*
 * Exports a split window by writing its caption as a header and then asking each pane, in index
 * order, to export itself into the same Excel or Word writer. The top-level methods start the
 * writer, run the export and show the result only when both steps succeed.
 */
using VulcanVOGUIClasses;
using Torvoza.Galtenix.Library;
using Vulcan.VO;
using Vulcan;
using Torvoza.Galtenix.Classes;

public class ExportSplitWindow : FixedSplitWindow, IExport2Excel, IExport2Word
{
	public override bool Export2Excel()
	{
		bool result;
		ExcelWriter oEW = new ExcelWriter();
		if ((oEW.Start() ? 0 : 1) != 0)
		{
			result = false;
		}
		else if ((DoExport2Excel(oEW, 14) ? 0 : 1) != 0)
		{
			result = false;
		}
		else
		{
			oEW.Show();
			result = true;
		}
		return result;
	}

	public override bool DoExport2Excel(ExcelListWriter oWriter, int nHeaderStyle)
	{
		oWriter.AppendHeader(Caption, nHeaderStyle);
		bool result = true;
        Dimension split = (Dimension)Layout;
        // Panes are numbered 1 to Height times Width. Panes not implementing IExport2Excel are
        // skipped silently, and because of the short-circuit && no pane after a failed one is
        // exported.
        for (uint i = 1; i <= split.Height*split.Width; i++)
        {
            Window paneI = (Window)GetPaneClient(i);
            if (typeof(IExport2Excel).IsAssignableFrom(paneI.GetType()))
            {
                IExport2Excel iPaneI = (IExport2Excel)paneI;
                result = result && iPaneI.DoExport2Excel(oWriter, 12);
            }
        }
		return result;
	}

	public override bool Export2Word()
	{
		bool result;
		WordWriter oWW = new WordWriter();
		if ((oWW.Start() ? 0 : 1) != 0)
		{
			result = false;
		}
		else if ((DoExport2Word(oWW, -3) ? 0 : 1) != 0)
		{
			result = false;
		}
		else
		{
			oWW.Show();
			result = true;
		}
		return result;
	}

	public override bool DoExport2Word(WordListWriter oWriter, int nHeaderStyle)
	{
		oWriter.AppendHeader(Caption, nHeaderStyle);
		bool result = true;
        Dimension split = (Dimension)Layout;
        for (uint i = 1; i <= split.Height * split.Width; i++)
        {
            Window paneI = (Window)GetPaneClient(i);
            if (typeof(IExport2Word).IsAssignableFrom(paneI.GetType()))
            {
                IExport2Word iPaneI = (IExport2Word)paneI;
                result = result && iPaneI.DoExport2Word(oWriter, -4);
            }
            else
            {
                // Unlike the Excel path, a pane that cannot export to Word is reported to the user
                // with its index.
                Library.Functions.InformationBox("", "ExportSplitWindow:Export2Word() unable to export data about pane (does not implement IExport2Word): " + ((__Usual) i).ToString(), this);
            }
        }
		return result;
	}
}
