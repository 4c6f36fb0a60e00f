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
		public OfferedArticleChooseDialog(params Vulcan.__Usual[] args) : base(args) { }
		
		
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
			// A result of 0 means cancel, and ChoosenOfferedArticle stays unset.
			EndDialog( 0 );
		}
		
		/// <summary>
		/// This is null unless OK was pressed.
		/// </summary>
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
			// The selection is read before EndDialog closes the list window. A result of 1 means
			// an article was chosen.
			oSelectedItem = ( OfferedArticle )oListWin.GetSelectedDBRecord();
			EndDialog( 1 );
		}
	}
}
