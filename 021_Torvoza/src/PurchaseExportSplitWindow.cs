/*
 * Adds Excel and Word export to a split window by passing the work to whichever pane holds a list
 * window. Export2Excel and Export2Word each start their writer and then call the matching
 * DoExport2 method. The writer is shown only when both steps succeed.
 */
using System;

using Library;
using Torvoza.Galtenix.Classes;
using Vo.Library;
using Vo.ProjectLibrary;
using Languages;

public class PurchaseExportSplitWindow  : FixedSplitWindow, IExport2Excel, IExport2Word
{
	public PurchaseExportSplitWindow(params Vulcan.__Usual[] args) : base(args) { }

                    #region IExport2Excel Members

    public virtual bool Export2Excel()
    {
        ExcelWriter oWriter = new ExcelWriter();
        if (!oWriter.Start())
        {
            return false;
        }
        // If Start fails or the export returns false, the method returns false and the writer is
        // not shown.
        if (!DoExport2Excel(oWriter, 14))
        {
            return false;
        }

        oWriter.Show();
        return true;
    }

    public virtual bool DoExport2Excel(ExcelListWriter oWriter, int nHeaderStyle)
    {
        Boolean ret = true;

        ListWindowCommon oWin = null;
        // Pane 1 is tried before pane 2. For example, with a non-list pane 1 and a list pane 2,
        // pane 2's list is exported.
        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(this.GetPaneClient(1), "LISTWINDOWCOMMON"))
        {
            oWin = (ListWindowCommon)this.GetPaneClient(1);
        }
        else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(this.GetPaneClient(2), "LISTWINDOWCOMMON"))
        {
            oWin = (ListWindowCommon)this.GetPaneClient(2);
        }
        else
        {
            Functions.DebugOutput("ERROR, either pane 1 or 2 is of type ListWindow - not exporting");
        }

        // When neither pane holds a list window, oWin stays null and ret stays true. Export2Excel
        // then shows the writer with nothing written.
        if (!VulcanRTFuncs.Functions.Empty(oWin))
        {
            ret = oWin.DoExport2Excel(oWriter, 14);
        }

        return ret;
    }


    #endregion

                    #region IExport2Word Members

    /// <summary>
    /// Mirrors DoExport2Excel: it finds the first list pane in the same order and hands over the
    /// Word writer.
    /// </summary>
    public virtual bool DoExport2Word(WordListWriter oWriter, int nHeaderStyle)
    {
        Boolean ret = true;

        ListWindowCommon oWin = null;
        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(this.GetPaneClient(1), "LISTWINDOWCOMMON"))
        {
            oWin = (ListWindowCommon)this.GetPaneClient(1);
        }
        else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(this.GetPaneClient(2), "LISTWINDOWCOMMON"))
        {
            oWin = (ListWindowCommon)this.GetPaneClient(2);
        }
        else
        {
            Functions.DebugOutput("ERROR, either pane 1 or 2 is of type ListWindow - not exporting");
        }

        if (!VulcanRTFuncs.Functions.Empty(oWin))
        {
            ret = oWin.DoExport2Word(oWriter, -3);
        }

        return ret;
    }

    public virtual bool Export2Word()
    {
        WordWriter oWriter = new WordWriter();
        if (!oWriter.Start())
        {
            return false;
        }
        if (!DoExport2Word(oWriter, -3))
        {
            return false;
        }

        // Shown only after both Start and the export succeed.
        oWriter.Show();
        return true;
    }

                    #endregion
}
