/*
 * Image control from the paint library whose only added behaviour is on a double-click: it sends a
 * late-bound SHOWIMAGEFULLSIZE message to its owner window, whatever the event, and returns NIL.
 */
using FabPaintLibCtrl = EvmeTro.Controls.FabPaintLibCtrl;

using FabPaintLib = EvmeTro.FabPaintLib;

namespace Vo.ProjectLibrary {
	public class FabImageControl : EvmeTro.Controls.FabPaintLibCtrl {
		public FabImageControl(params Vulcan.__Usual[] args) : base(args) { }

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oE" })]
		public override Vulcan.__Usual MouseButtonDoubleClick(params Vulcan.__Usual[] a) {
			Vulcan.__Usual oE = ((a != null) && (a.Length > 0)) ? a[0] : Vulcan.__Usual._NIL;
			VulcanRTFuncs.Functions.__InternalSend(Owner, "SHOWIMAGEFULLSIZE");
			return Vulcan.__Usual._NIL;
		}

	}

}
