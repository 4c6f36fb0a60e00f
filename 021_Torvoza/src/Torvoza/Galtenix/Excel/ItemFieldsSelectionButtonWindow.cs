/*
 * Button pane for the item field selection. SelectAll and DeSelectAll forward to the selection
 * window held in oSelectionWin, so that field must be set before either is called. Resize makes
 * the owner resize its pane after the base resize.
 */
using Torvoza.Galtenix.Excel;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using static VulcanRTFuncs.Functions;
using Window = Vulcan.VO.Window;
using static global::Library.Functions;
using Vo.Library;

namespace Torvoza.Galtenix.Excel
{
	public class ItemFieldsSelectionButtonWindow : DialogWindow
	{
		public ItemFieldsSelectionButtonWindow(params Vulcan.__Usual[] args) : base(args) { }

		protected Torvoza.Galtenix.Classes.Project oProject;
		protected ItemFieldsSelectionWindow oSelectionWin;

		[ClipperCallingConvention( new string[] { } )]
		public virtual void DeSelectAll( params __Usual[] a )
		{
			oSelectionWin.DeselectAll();
		}
		[ClipperCallingConvention( new string[] { "oRE" } )]
		public override __Usual Resize( params __Usual[] a )
		{
			var oRE = (a != null && a.Length > 0 ? a[0] : __Usual._NIL);
			base.Resize( oRE );
			// Without a resize event only the base resize runs; otherwise the owner's pane is set
			// to its canvas width plus 30 by 26, with 1 as the second argument, e.g. canvas width
			// 400 gives 430 by 26.
			if (Empty( oRE )) return __Usual._NIL;
			Send( Owner, "SetPaneSize", new __Usual[]{ new Dimension(IVarGet(__Usual.ToObject(IVarGet(__Usual.ToObject(Owner),"CanvasArea")),"Width") + 30,(__Usual)26), 1 });
			return __Usual._NIL;
		}
		[ClipperCallingConvention( new string[] { } )]
		public virtual void SelectAll( params __Usual[] a )
		{
			oSelectionWin.SelectAll();
		}
	}
}
