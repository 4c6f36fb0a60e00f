/*
 * Search window for the dynamic split view. It starts with an empty list of search fields, and on
 * every resize it re-splits its owner's canvas so that pane 2 keeps a width of 600 and pane 1
 * takes the rest.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Functions = VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.ProjectLibrary
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)] 	public class DynSearchWindow : AbstractSearchViewWindow
	{
		public DynSearchWindow(params Vulcan.__Usual[] args) : base(args) { }
		public override void BuildSearchFields(params __Usual[] args)
		{
			this.aSearchFields = new __Array(new __Usual[] {});
			return;
		}

		public override __Usual Resize(params __Usual[] args)
		{
			__Usual retval;
			__Usual oRE = default;
			if (args != null && args.Length > 0)
			{
				oRE = args[0];
			}
			// The owner's panes are resized only after the base resize has run; for a canvas 900
			// wide, pane 1 becomes 300 and pane 2 becomes 600, both at full canvas height.
			base.Resize(new __Usual[] {oRE});
			Functions.__InternalSend(this.Owner,"SetPaneSize",new __Usual[] {__Usual.op_Implicit((object) new Dimension(Functions.IVarGet(__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(Owner),"CanvasArea")),"Width" )-(__Usual)600 ,Functions.IVarGet(__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(Owner),"CanvasArea")),"Height" ) )),(__Usual)1 });
			Functions.__InternalSend(this.Owner,"SetPaneSize",new __Usual[] {__Usual.op_Implicit((object) new Dimension((__Usual)600 ,Functions.IVarGet(__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(Owner),"CanvasArea")),"Height" ) )),(__Usual)2 });
			retval = __Usual._NIL;
			return retval;
		}

	}
}
