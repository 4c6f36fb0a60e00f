/*
 * Builds the field selection window for exporting Midafen data to Excel. It sets the localized
 * description and adds a MidafenFieldTreeWindow for the given placement type, with an empty last
 * argument. The tree sits at the top-left, half the width less 20 wide and full height, and is
 * aligned to the owner and shown.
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
	public class Midafen2ExcelAttributeSelectionWindow : Vo.ProjectLibrary.DynamicGUIElemsTreeSelectionWindow
	{
		public Midafen2ExcelAttributeSelectionWindow( Window oOwner, Torvoza.Galtenix.Classes.Project oProject, string cPlacementType ) : base( oOwner, Vulcan.__Usual.op_Implicit(oProject) )
		{
			cDescription = Languages.Language.GetLang( "LANG_EXPORT_OF_MIDAFEN_DATA_TO_EXCEL_DESC_FIELDS" );
			var nW = (int)(IVarGet( __Usual.ToObject( Size ), "Width" ) / 2);
			var nH = (int)IVarGet( __Usual.ToObject( Size ), "Height" );
			oFieldTree = new MidafenFieldTreeWindow( this, oProject, new Point( 0, 0 ), new Dimension( nW - 20, nH ), cPlacementType, "" );
			oFieldTree.OwnerAlignment = 52608u;
			oFieldTree.Show();
		}
	}
}
