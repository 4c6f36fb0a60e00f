/*
 * Detail window for a tab record that routes scroll, resize and mouse-wheel events to a
 * ScrollBarHelper before normal handling. After a save, and on RefreshTab, it sends a late-bound
 * message by name to its Owner so the owner can refresh. Fill reloads the given record with the
 * force flag set.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ProjectLibrary;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TabEditorWindowNew : DBItemDetailWindow
{
	/// <summary>
	/// Standard Windows message id for a mouse-wheel turn.
	/// </summary>
	private const uint WM_MOUSEWHEEL = 0x020A;

	protected ScrollBarHelper oScrollBarHelper;

	public override void Fill(DBRecord oObj)
	{
		base.Load(oObj, true);
	}

	public override __Usual HorizontalScroll(params __Usual[] args)
	{
		__Usual oScrollEvent = args != null && args.Length > 0 ? args[0] : default(__Usual);
		__Usual rVal;
		ScrollEvent oScrEvt;
		oScrEvt = new ScrollEvent(oScrollEvent);
		// The helper sees the event before the base class does, and it must be set, because it is
		// used without a null check.
		oScrollBarHelper.HandleHorizontalScrollEvent(oScrEvt);
		rVal = base.HorizontalScroll(oScrollEvent);
		return rVal;
	}

	public virtual void RefreshTab(params __Usual[] args)
	{
		VulcanRTFuncs.Functions.__InternalSend(Owner, "RefreshTab", new __Usual[0]);
	}

	public override bool Save(params __Usual[] args)
	{
		bool lRetVal;
		lRetVal = base.Save(new __Usual[0]);
		// The owner refresh runs whatever Save returned.
		VulcanRTFuncs.Functions.__InternalSend(Owner, "RefreshCurrentItem", new __Usual[0]);
		return lRetVal;
	}

	public override __Usual Resize(params __Usual[] args)
	{
		__Usual oResizeEvent = args != null && args.Length > 0 ? args[0] : default(__Usual);
		base.Resize(oResizeEvent);
		// The resize path alone tolerates a missing helper.
		if (oScrollBarHelper != null)
		{
			oScrollBarHelper.HandleReSizeEvent(new ResizeEvent(oResizeEvent));
		}
		return __Usual._NIL;
	}

	public override __Usual VerticalScroll(params __Usual[] args)
	{
		__Usual oScrollEvent = args != null && args.Length > 0 ? args[0] : default(__Usual);
		__Usual rVal;
		ScrollEvent oScrEvt;
		oScrEvt = new ScrollEvent(oScrollEvent);
		oScrollBarHelper.HandleVerticalScrollEvent(oScrEvt);
		rVal = base.VerticalScroll(oScrollEvent);
		return rVal;
	}

	public override __Usual Dispatch(params __Usual[] args)
	{
		__Usual oE = args != null && args.Length > 0 ? args[0] : default(__Usual);
		Event oEvt;
		oEvt = new Event(oE);
		if (oEvt != null && oEvt.uMsg == WM_MOUSEWHEEL)
		{
			// Wheel messages go to the helper, and every event, wheel or not, still reaches
			// base.Dispatch.
			oScrollBarHelper.HandleMouseScrollEvent(oEvt);
		}
		return base.Dispatch(oEvt);
	}
}
