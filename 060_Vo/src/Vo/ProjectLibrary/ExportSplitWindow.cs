using System.Runtime.InteropServices;
using Vulcan.VO;
using Vulcan;
using RuntimeFunctions = VulcanRTFuncs.Functions;
using LibraryFunctions = Library.Functions;

namespace Vo.ProjectLibrary {
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class ExportSplitWindow : Vo.Library.FixedSplitWindow, Vo.Library.IExport2Excel, Vo.Library.IExport2Word
	{
		public virtual bool Export2Excel()
		{
			ExcelWriter oWriter;

			oWriter = new ExcelWriter();
			if (!oWriter.Start())
			{
				return false;
			}

			if (!this.DoExport2Excel(oWriter, 14))
			{
				return false;
			}

			oWriter.Show();
			return true;
		}

		/// <summary>
		/// Writes the window caption, then each pane in index order from 1 to height times width,
		/// e.g. 2 by 3 gives 6 panes.
		/// </summary>
		public virtual bool DoExport2Excel(Vo.Library.ExcelListWriter oWriter, int nHeaderStyle)
		{
			oWriter.AppendHeader((string) this.Caption, nHeaderStyle);

			Dimension oDim = (Dimension) __Usual.ToObject(this.Layout);
			uint dwNumberOfPanes = (uint) (oDim.Height * oDim.Width);
			uint i;

			Window oWindow;
			Vo.Library.IExport2Excel oExport;

			bool lReturn = true;
			for (i = 1; i <= dwNumberOfPanes; i++)
			{
				oWindow = (Window) __Usual.ToObject(this.GetPaneClient(new __Usual[] {(__Usual) i}));
				// Panes that cannot export to a spreadsheet are skipped silently.
				if (typeof(Vo.Library.IExport2Excel).IsAssignableFrom(oWindow.GetType()))
				{
					oExport = (Vo.Library.IExport2Excel) oWindow;
					// Once one pane fails, the short-circuit skips exporting the remaining panes,
					// and false is returned.
					lReturn = lReturn && oExport.DoExport2Excel(oWriter, 12);
				}
			}

			return lReturn;
		}

		public virtual bool DoExport2Word(Vo.Library.WordListWriter oWriter, int nHeaderStyle)
		{
			oWriter.AppendHeader((string) this.Caption, nHeaderStyle);

			Dimension oDim = (Dimension) __Usual.ToObject(this.Layout);
			uint dwNumberOfPanes = (uint) (oDim.Height * oDim.Width);
			uint i;

			Window oWindow;
			Vo.Library.IExport2Word oExport;

			bool lReturn = true;
			for (i = 1; i <= dwNumberOfPanes; i++)
			{
				oWindow = (Window) __Usual.ToObject(this.GetPaneClient(new __Usual[] {(__Usual) i}));
				if (typeof(Vo.Library.IExport2Word).IsAssignableFrom(oWindow.GetType()))
				{
					oExport = (Vo.Library.IExport2Word) oWindow;
					// As with the spreadsheet export, a failure skips later panes; here panes
					// without IExport2Word show a message instead.
					lReturn = lReturn && oExport.DoExport2Word(oWriter, -4);
				}
				else
				{
					LibraryFunctions.InformationBox("", "ExportSplitWindow:Export2Word() unable to export data about pane (does not implement IExport2Word): " + RuntimeFunctions.AsString((__Usual) i), this);
				}
			}

			return lReturn;
		}

		public virtual bool Export2Word()
		{
			WordWriter oWriter;

			oWriter = new WordWriter();
			if (!oWriter.Start())
			{
				return false;
			}

			// The writer is shown only when every pane exported.
			if (!this.DoExport2Word(oWriter, -3))
			{
				return false;
			}

			oWriter.Show();
			return true;
		}
	}
}
