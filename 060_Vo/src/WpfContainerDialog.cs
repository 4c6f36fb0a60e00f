/*
 * Base for dialogs that host a WPF user control. Subclasses must report unsaved changes through
 * HasChanged and decide on closing in QueryClose.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public abstract class WpfContainerDialog : Vulcan.VO.DialogWindow
{
	public WpfContainerDialog(params Vulcan.__Usual[] args) : base(args) { }
    public abstract bool HasChanged
    {
        get;
    }
    [ClipperCallingConvention(new string[] { "oE" })]
    public abstract override __Usual QueryClose(params __Usual[] _p);
    [ClipperCallingConvention(new string[] { "oResizeEvent" })]
    public override unsafe __Usual Resize(params __Usual[] _p)
    {
        __Usual oResizeEvent = default(__Usual);
        if (_p != null && _p.Length > 0)
        {
            oResizeEvent = _p[0];
        }
        // LockWindowUpdate freezes drawing of the owner window during the base resize, so
        // intermediate layouts are not repainted. Passing null afterwards unlocks it. The base
        // result is returned unchanged.
        VulcanVOWin32APILibrary.Functions.LockWindowUpdate((void*)Functions.__InternalSend(Owner, "Handle", new __Usual[0]));
        __Usual uResult = base.Resize(new __Usual[1] { oResizeEvent });
        VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
        return uResult;
    }
    public virtual WpfUserControl UserControl
    {
        // The setter keeps no reference to the control: it only sets alignment value 10 and shows
        // it.
        set
        {
            ((Vulcan.VO.Control)value).OwnerAlignment = (__Usual)10;
            ((Vulcan.VO.Control)value).Show(new __Usual[0]);
        }
    }
}
