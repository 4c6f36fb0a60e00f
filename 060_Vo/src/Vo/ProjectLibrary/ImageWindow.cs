/*
 * Fixed split window that holds an image object and an image control for subclasses. Its
 * constructor only forwards its arguments.
 */
using FabPaintLibCtrl = EvmeTro.Controls.FabPaintLibCtrl;
using System.Runtime.InteropServices;
using FabPaintLib = EvmeTro.FabPaintLib;

namespace Vo.ProjectLibrary
{
	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class ImageWindow : Vo.Library.FixedSplitWindow
	{
		public ImageWindow(params Vulcan.__Usual[] args) : base(args) { }

		protected FabPaintLib oImg;
		protected FabPaintLibCtrl oC;
	}
}
