/*
 * Detail window for editing one standard room's core data, loaded through the inherited Load and
 * tracked for unsaved edits by lHasChanged. ChangeRoom and QueryClose both route through a save
 * prompt before the current item is replaced or the window closes. Save writes through the base
 * class, refreshes the change-tracking properties and broadcasts a RoomCoreChanged message.
 * Scroll, resize and dispatch overrides feed events to a shared ScrollBarHelper before or after
 * the base handling.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vulcan.VOGUIClasses;
using static VulcanRTFuncs.Functions;
using static VulcanRTFuncs.Functions;
using VulcanBrowseCursors = Vulcan.VOGUIClasses.BrowseCursors;
using Frontend.Infrastructure.Notification;
using NET = Torvoza.Galtenix;

public class StandardRoomCoreWindow : Vo.ProjectLibrary.DBItemDetailWindow
{
	public StandardRoomCoreWindow(params Vulcan.__Usual[] args) : base(args) { }


    public virtual void ChangeRoom(Torvoza.Galtenix.Classes.StandardRoom oRoom)
    {
        if (this.lHasChanged)
        {
            // Answering No discards the pending edits: the flag is cleared further down and the
            // new room is loaded over them.
            if (Library.Functions.YesNoBox(Languages.Language.GetLang("LANG_DATA_CHANGED_CAPTION"), Languages.Language.GetLang("LANG_DATA_CHANGED_DESC"), this))
            {
                // If saving fails, the method returns early, so the current room stays loaded and
                // lHasChanged stays true.
                if (!this.Save(new __Usual[0]))
                {
                    return;
                }
                this.lHasChanged = false;
            }
        }
        // Loading is skipped when the same room object is passed in, which is how QueryClose can
        // reuse this method just to prompt for a save.
        if ((object)oRoom != (object)this.oItem)
        {
            base.Load((Torvoza.Galtenix.Classes.DBRecord)oRoom, true);
        }
        this.lHasChanged = false;
    }

    private Vo.ProjectLibrary.ScrollBarHelper oScrollBarHelper;

    [ClipperCallingConvention(new string[] { "oScrollEvent" })]
    public override __Usual HorizontalScroll(__Usual[] a)
    {
        __Usual RetVal;
        __Usual oScrollEvent = (a != null && a.Length > 0 ? a[0] : __Usual._NIL);
        ScrollEvent oScroll = (ScrollEvent)__Usual.ToObject(oScrollEvent);
        this.oScrollBarHelper.HandleHorizontalScrollEvent(oScroll);
        RetVal = base.HorizontalScroll(new __Usual[]{oScrollEvent});
        return RetVal;
    }
    [ClipperCallingConvention(new string[] { "oE" })]
    public override __Usual QueryClose(__Usual[] a)
    {
        __Usual RetVal;
        __Usual oE = (a != null && a.Length > 0 ? a[0] : __Usual._NIL);
        // The non-short-circuit & evaluates both operands; the save prompt runs only when there
        // are edits and the item is a standard room.
        if (this.lHasChanged & IsInstanceOfUsual(__Usual.op_Implicit(this.oItem), "STANDARDROOM"))
        {
            this.ChangeRoom((Torvoza.Galtenix.Classes.StandardRoom)this.oItem);
        }
        __Usual[] array = new __Usual[]{oE};
        RetVal = base.QueryClose(array);
        return RetVal;
    }
    [ClipperCallingConvention(new string[] { })]
    public override __Usual EndWindow(__Usual[] a)
    {
        __Usual RetVal;
        // Ending this window is forwarded to the EndWindow of the owner's own owner instead of to
        // the base implementation.
        __InternalSend(IVarGet(__Usual.ToObject(this.Owner), "owner"), "EndWindow", new __Usual[0]);
        RetVal = __Usual._NIL;
        return RetVal;
    }
    [ClipperCallingConvention(new string[] { })]
    public override bool Save(__Usual[] a)
    {
        bool RetVal;
        // The check is made on the container's item, not on oItem; without a standard room the
        // save is refused and logged.
        if (!IsInstanceOfUsual(__Usual.op_Implicit(this.oContainer.Item), "STANDARDROOM"))
        {
            __Usual[] array = new __Usual[]{"ERROR: No standardroom to save"};
            Library.Functions.DebugOutput(array);
            RetVal = false;
        }
        else if (base.Save(new __Usual[0]))
        {
            // CHANGED and CHANGEDBY are re-read from the record after a successful save, so the
            // window shows their stored values.
            this.oContainer.ReLoadProperty(new __Symbol("CHANGED"));
            this.oContainer.ReLoadProperty(new __Symbol("CHANGEDBY"));
            this.lHasChanged = false;

            #region Messager

            // Publish event 
            Messenger.GlobalMessenger.Publish<RoomCoreChanged>(
                new RoomCoreChanged());

            #endregion Messager

            RetVal = true;
        }
        else
        {
            RetVal = false;
        }
        return RetVal;
    }
    [ClipperCallingConvention(new string[] { "oResizeEvent" })]
    public override __Usual Resize(__Usual[] a)
    {
        __Usual RetVal;
        __Usual oResizeEvent = (a != null && a.Length > 0 ? a[0] : __Usual._NIL);
        ResizeEvent oRes = (ResizeEvent)__Usual.ToObject(oResizeEvent);
        // Both helper calls are guarded by Empty, unlike the scroll and dispatch overrides, which
        // call the helper directly.
        if (!(Empty(__Usual.op_Implicit(this.oScrollBarHelper))))
        {
            // Scrolling to the top before the base resize, then letting the helper handle the new
            // size, recomputes scrolling from the origin.
            this.oScrollBarHelper.ScrollToTop();
        }
        __Usual[] array = new __Usual[]{__Usual.op_Implicit(oRes)};
        base.Resize(array);
        if (!(Empty(__Usual.op_Implicit(this.oScrollBarHelper))))
        {
            this.oScrollBarHelper.HandleReSizeEvent(oRes);
        }
        RetVal = __Usual._NIL;
        return RetVal;
    }
    [ClipperCallingConvention(new string[] { "oScrollEvent" })]
    public override __Usual VerticalScroll(__Usual[] a)
    {
        __Usual RetVal;
        __Usual oScrollEvent = (a != null && a.Length > 0 ? a[0] : __Usual._NIL);
        ScrollEvent oScroll = (ScrollEvent)__Usual.ToObject(oScrollEvent);
        this.oScrollBarHelper.HandleVerticalScrollEvent(oScroll);
        RetVal = base.VerticalScroll(new __Usual[]{oScrollEvent});
        return RetVal;
    }


    [ClipperCallingConvention(new string[] { "oE" })]
    public override __Usual Dispatch(__Usual[] a)
    {
        __Usual RetVal;
        __Usual oE = (a != null && a.Length > 0 ? a[0] : __Usual._NIL);
        Vulcan.VO.Event oEvent = (Vulcan.VO.Event)__Usual.ToObject(oE);
        // Only events whose uMsg is 522 go to the helper's mouse-scroll handler; every event,
        // including those, still reaches the base dispatch.
        if (!(Empty(__Usual.op_Implicit(oEvent))) && oEvent.uMsg == 522u)
        {
            this.oScrollBarHelper.HandleMouseScrollEvent(oEvent);
        }
        __Usual[] array = new __Usual[]{__Usual.op_Implicit(oEvent)};
        RetVal = base.Dispatch(array);
        return RetVal;
    }
    [ClipperCallingConvention(new string[] { })]
    public override void Reload(__Usual[] a)
    {
        // Reloading the current item and clearing the flag throws away any unsaved edits without a
        // prompt.
        base.Load(this.oItem, true);
        this.lHasChanged = false;
    }
}
