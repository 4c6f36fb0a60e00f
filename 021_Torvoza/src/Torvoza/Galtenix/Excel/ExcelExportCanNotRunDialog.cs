using Vulcan;
using Vulcan.VO;

namespace Torvoza.Galtenix.Excel
{
	/// <summary>
	/// The notice DynamicGuiData2ExcelWizard shows over its hidden pages when its exporter cannot run (no structure
	/// levels or function number columns to join on): new ExcelExportCanNotRunDialog(wizard), Origin, OwnerAlignment,
	/// Show. Held nowhere; its controls were in the lost VO Init, so it is the owner's modeless dialog with nothing on it.
	/// </summary>
	public class ExcelExportCanNotRunDialog : DialogWindow
	{
		public ExcelExportCanNotRunDialog(Window oOwner) : base(__Usual.op_Implicit(oOwner))
		{
		}
	}
}
