/*
 * Builds the field selection window for exporting article data to Excel. The constructor sets the
 * localized description and header. It then places an ArticleFieldTreeWindow at the top-left
 * corner, half the window's width less 20 wide and its full height, aligns it to the owner and
 * shows it.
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
	public class Article2ExcelAttributeSelectionWindow : Vo.ProjectLibrary.DynamicGUIElemsTreeSelectionWindow
	{
		public Article2ExcelAttributeSelectionWindow( Window oOwner, Torvoza.Galtenix.Classes.Project oProject ) : base( oOwner, Vulcan.__Usual.op_Implicit(oProject) )
		{
			cDescription = Languages.Language.GetLang( "LANG_EXPORT_OF_ARTICLE_DATA_TO_EXCEL_DESC_FIELDS" );
			cHeader = Languages.Language.GetLang( "LANG_CHOOSE_FIELDS_TO_INCLUDE" );
			var nW = (int)(IVarGet( __Usual.ToObject( Size ), "Width" ) / 2);
			var nH = (int)IVarGet( __Usual.ToObject( Size ), "Height" );
			oFieldTree = new ArticleFieldTreeWindow( this, oProject, new Point( 0, 0 ), new Dimension( nW - 20, nH ) );
			oFieldTree.OwnerAlignment = 52608u;
			oFieldTree.Show();
		}
	}
}
