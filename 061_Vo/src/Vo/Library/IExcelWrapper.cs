/*
 * Declares the Excel operations used on top of the base wrapper: starting Excel, writing header
 * and data arrays, and formatting column ranges.
 */
using Vulcan;

namespace Vo.Library
{
	public interface IExcelWrapper : Integration.Office.IExcelWrapperBase
	{
		void FillData(__Array aData, int nStartRow);

		bool TryStartExcel();

		int FillHeader(__Array aHeader, bool lBold, bool lItalic, bool lWrapText,
							int nRowHeight, int nBorderColorIndex, int nInteriorColorIndex);

		void FormatColumns(__Array aFormats, int nStartRow, int nStartColumn, int nRows);
	}
}
