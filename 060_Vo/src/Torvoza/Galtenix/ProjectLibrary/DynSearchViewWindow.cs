/*
 * Dialog that exposes its split window's search result by passing SearchBuilderResult through to
 * oSplitWin, which must be set before the property is read.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.ProjectLibrary
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)] 	public class DynSearchViewWindow : ResizableDialog
	{
		public DynSearchViewWindow(params Vulcan.__Usual[] args) : base(args) { }

		protected DynSearchSplitWindow oSplitWin;
		public override SearchViewWindowResult SearchBuilderResult
		{
			get
			{
				SearchViewWindowResult retval;
				retval = oSplitWin.SearchBuilderResult;
				return retval;
			}
		}

	}
}
