/*
 * Image control that turns a mouse double-click into a ShowImageFullSize message to its owner and
 * returns NIL without calling the base handler.
 */
using FabPaintLibCtrl = EvmeTro.Controls.FabPaintLibCtrl;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Functions = VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.ProjectLibrary
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)] 	public class FabImageControl : FabPaintLibCtrl
	{
		public override __Usual MouseButtonDoubleClick(params __Usual[] args)
		{
			__Usual retval;
			__Usual oE = default;
			if (args != null && args.Length > 0)
			{
				oE = args[0];
			}
			Functions.__InternalSend(this.Owner,"ShowImageFullSize");
			retval = __Usual._NIL;
			return retval;
		}

	}
}
