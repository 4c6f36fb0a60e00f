/*
 * Tab window for orders. On load, it sets a 32 by 32 header icon by order kind. On notification,
 * it forwards the event to its owner and retitles the heading.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

using Torvoza.Galtenix.Classes;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ConsignationTabWindow : PurchaseTabWindow
{
	public ConsignationTabWindow(params Vulcan.__Usual[] args) : base(args) { }

	#region Load und Notify

	[ClipperCallingConvention(new string[] { "oItem", "lForceReload" })]
	public override bool Load(params __Usual[] args)
	{
		__Usual oItem = __Usual._NIL;
		__Usual lForceReload = __Usual._NIL;
		if (args != null && args.Length > 0)
		{
			oItem = args[0];
			if (args.Length > 1)
			{
				lForceReload = args[1];
			}
		}

		bool lRet;

		// An empty item returns true without calling base.Load, which leaves the icon unchanged.
		if (VulcanRTFuncs.Functions.Empty(oItem))
		{
			lRet = true;
		}
		else
		{
			lRet = base.Load(oItem, lForceReload);
			// The icon is set whatever base.Load returned: the add-order icon for ADDITIONORDER
			// instances, and the order icon for anything else.
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oItem, "ADDITIONORDER"))
			{
				oFixedIcon.SetIcon(__Usual.op_Implicit((object)new Icon(__Usual.op_Implicit((object)new Resource_IDT_ADDORDER()), __Usual._NIL, (__Usual)32, (__Usual)32)));
			}
			else
			{
				oFixedIcon.SetIcon(__Usual.op_Implicit((object)new Icon(__Usual.op_Implicit((object)new Resource_IDT_ORDER()), __Usual._NIL, (__Usual)32, (__Usual)32)));
			}
		}

		return lRet;
	}

	[ClipperCallingConvention(new string[] { "sEvent", "oItem" })]
	public override __Usual Notify(params __Usual[] args)
	{
		__Usual sEvent = __Usual._NIL;
		__Usual oItem = __Usual._NIL;
		if (args != null && args.Length > 0)
		{
			sEvent = args[0];
			if (args.Length > 1)
			{
				oItem = args[1];
			}
		}

		// Forwarded only when the owner has a NOTIFY method, so owners without one are skipped
		// silently.
		if (VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(this.Owner), "NOTIFY"))
		{
			VulcanRTFuncs.Functions.Send(this.Owner, (__Usual)new __Symbol("NOTIFY"), sEvent, oItem);
		}
		// Only ORDER instances retitle the heading, as TypeText, a colon and Label; a type text
		// Order with label 42 gives "Order: 42". Other items leave the heading as it was.
		if (!VulcanRTFuncs.Functions.Empty(oItem) && VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(oItem), "ORDER"))
		{
			LevelItem oOrder = (LevelItem)__Usual.ToObject(oItem);
			oHeading.TextValue = (__Usual)(oOrder.TypeText + ": " + oOrder.Label);
		}

		return __Usual._NIL;
	}

	#endregion
}
