/*
 * Builds the field selection window for exporting tender data to Excel. It sets the localized
 * description and header, then adds a PurchaseFieldTreeWindow for the given type. The tree sits at
 * the top-left, half the window's width less 20 wide and its full height, and is aligned to the
 * owner and shown.
 */
using Torvoza.Galtenix.Classes;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.VO;
using static VulcanRTFuncs.Functions;
using Window = Vulcan.VO.Window;
using static global::Library.Functions;
using Vo.Library;

namespace Torvoza.Galtenix.Excel
{
	public class Purchase2ExcelAttributeSelectionWindow : Vo.ProjectLibrary.DynamicGUIElemsTreeSelectionWindow
	{
		public Purchase2ExcelAttributeSelectionWindow( Window oOwner, Torvoza.Galtenix.Classes.Project oProject, string cType ) : base( oOwner, Vulcan.__Usual.op_Implicit(oProject) )
		{
			cDescription = Languages.Language.GetLang( "LANG_EXPORT_OF_TENDER_DATA_TO_EXCEL_DESC_FIELDS" );
			cHeader = Languages.Language.GetLang( "LANG_CHOOSE_FIELDS_TO_INCLUDE" );
			var nW = (int)(IVarGet( __Usual.ToObject( Size ), "Width" ) / 2);
			var nH = (int)IVarGet( __Usual.ToObject( Size ), "Height" );
			oFieldTree = new PurchaseFieldTreeWindow( this, oProject, new Point( 0, 0 ), new Dimension( nW - 20, nH ), cType );
			oFieldTree.OwnerAlignment = 52608u;
			oFieldTree.Show();
		}
	}
}
