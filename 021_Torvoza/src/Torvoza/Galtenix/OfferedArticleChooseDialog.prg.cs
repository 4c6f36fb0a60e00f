/*
 * Shows an offer's offered articles in a modal dialog and returns the one picked. The constructor
 * places the list window below a 40-pixel band at the top of the canvas, loads it with the offer
 * passed as the third argument and copies its caption. OK reads the list's current selection into
 * oSelectedItem and ends the dialog with 1. Cancel ends it with 0 and leaves oSelectedItem null,
 * so callers read ChoosenOfferedArticle after the dialog closes.
 */
using Languages;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using System.Windows.Forms;
using Vo.ProjectLibrary;
using Vo.Library;
using Vulcan;
using Vulcan.VO;
using static VulcanVOGUIClasses.Functions;
using static VulcanRTFuncs.Functions;
using static global::Library.Functions;

namespace Torvoza.Galtenix
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class OfferedArticleChooseDialog : Vulcan.VO.DialogWindow
	{
		/// <summary>
		/// VO's Init(oOwner, oProject, oOffer) as the new-occurrence dialog's ChooseOfferedArticle makes it: the
		/// offer's offered articles (OfferedArticleListWindow as a dialog's list: no menu, opening nothing) and the OK
		/// and Cancel buttons; OK takes the one selected.
		/// </summary>
		public OfferedArticleChooseDialog(params Vulcan.__Usual[] args) : base(args)
		{
			oProject = (Project)__Usual.ToObject(args[1]);
			oListWin = new OfferedArticleListWindow(__Usual.op_Implicit(this), args[1], true, null);
			oListWin.Origin = new Point(0, 40);
			// The list fills the canvas width and its height minus the 40-pixel band that the
			// origin skips.
			oListWin.Size = new Dimension(IVarGet(__Usual.ToObject(CanvasArea), "Width"), IVarGet(__Usual.ToObject(CanvasArea), "Height") - 40);
			oListWin.Show();
			oBD = new OKCancelButtonDrawer(this);
			// The list is loaded with a forced reload after the buttons are drawn.
			oListWin.Load((DBItem)__Usual.ToObject(args[2]), true);
			Caption = oListWin.Caption;
		}
		
		
		protected Project oProject
		
		
		
		
		;
		protected OfferedArticleListWindow oListWin
		
		
		
		
		;
		protected OKCancelButtonDrawer oBD
		
		
		
		
		;
		protected OfferedArticle oSelectedItem
		
		
		
		
		;
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[]{  })]
		public virtual void Cancel(params @__Usual[] ptrArgs)
		{
			EndDialog( 0 );
		}
		
		public virtual OfferedArticle ChoosenOfferedArticle
		
		{
			get
			{
				return oSelectedItem;
			}
		}
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[]{  })]
		public virtual void OK(params @__Usual[] ptrArgs)
		{
			oSelectedItem = ( OfferedArticle )oListWin.GetSelectedDBRecord();
			EndDialog( 1 );
		}
	}
}
