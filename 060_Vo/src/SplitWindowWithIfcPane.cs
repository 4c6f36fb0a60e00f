/*
 * Manages the IFC side of a split window: a data-view flag, an optional viewer pane and an
 * optional properties pane, each toggled by its own Switch method. Turning the data view off first
 * closes an open viewer and properties pane. Turning it on needs the project's EDM and asks the
 * owner to log in when the EDM is empty. Selections from the list, tree or viewer arrive through
 * SelectedObjectsChanged, which stores them so a pane opened later can be filled. Close disposes
 * the viewer before the base close.
 */
using System;using System.Runtime.CompilerServices; using System.Runtime.InteropServices; using Vulcan;using Vulcan.Internal;using Vulcan.VO;using Torvoza.Galtenix; using Torvoza.Galtenix.Language; using Torvoza.Galtenix.Classes;
using VulcanRTFuncs;

using VulcanVOGUIClasses;

using VulcanVOWin32APILibrary;


using CsProjectLibrary;

using soltaDex;



[StructLayout(LayoutKind.Auto,CharSet=CharSet.Auto)]
public class SplitWindowWithIfcPane : SplitWinWithDragAndDrop
{
	public SplitWindowWithIfcPane(params Vulcan.__Usual[] args) : base(args) { }
    /// <summary>
    /// SwitchIfcDataView reads EDM from this without checking it first, so it must be set before
    /// that call. Show checks it before switching.
    /// </summary>
    protected  Project oProject;
    protected  bool lShowIfcDataView;
    protected  bool lShowIFcViewer;
    protected  bool lShowIFcPropertyWindow;
    protected  IfcPropertiesListFloatWindow oIfcPropertiesWindow;
    protected  IfcViewerWindow oIfcViewer;
    /// <summary>
    /// nViewerPane and nPropertyPane are the pane numbers passed to ShowPane, HidePane and
    /// SetPaneClient. Neither is assigned in this class.
    /// </summary>
    protected  int nViewerPane;
    protected  int nPropertyPane;
    protected  IfcRoot oCurrentIfcObject;
    protected  bool lPreventFocusChange;
    /// <summary>
    /// The last selection, replayed into the properties window whenever the viewer or properties
    /// pane is opened.
    /// </summary>
    protected  __Array aObjectsSelected;
    protected  __Array aIfcSelectedObjects;
    public override IfcPropertiesListFloatWindow IfcPropertiesWindow {
        get {
            return this.oIfcPropertiesWindow;
        }
    }
    public override IfcViewerWindow IfcViewerWindow {
        get {
            return this.oIfcViewer;
        }
    }
    public override bool ShowIfcViewer {
        get { 
            return this.lShowIFcViewer;
        }
    }
    /// <summary>
    /// Switches only when the view is off, so a repeated connect notice never toggles the view back
    /// off.
    /// </summary>
    public override void NotifyIfcConnect()
        {
            if (this.lShowIfcDataView==false)
            {
                this.SwitchIfcDataView();
            }
        return;
    }
    /// <summary>
    /// Toggles the data view while window painting is locked. Turning it off closes the viewer and
    /// properties pane first, through their own switches. Turning it on with an empty EDM sends
    /// IFCLOGIN to the owner if the owner has that method, then checks the EDM again.
    /// </summary>
    public override unsafe bool SwitchIfcDataView()
        {
            VulcanVOWin32APILibrary.Functions.LockWindowUpdate(this.Handle());
            if (this.lShowIfcDataView)
            {
                if (this.lShowIFcViewer)
                {
                    this.SwitchIfcViewer();
                }
                if (this.lShowIFcPropertyWindow)
                {
                    this.SwitchIfcPropertyWindow();
                }
                this.lShowIfcDataView=false;
            }
            else
            {
                if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oProject.EDM)))
                {
                    if (VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(this.Owner),"IFCLOGIN"))
                    {
                        VulcanRTFuncs.Functions.Send(this.Owner,new __Symbol("IFCLOGIN"));
                    }
                    if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oProject.EDM)))
                    {
                        // Painting is unlocked on this early exit too, or the window would stop
                        // redrawing. The flag stays off and false is returned.
                        VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
                        return false;
                    }
                }
                this.lShowIfcDataView=true;
            }
            VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
            return true;
    }
    /// <summary>
    /// Both arrays are stored even when no properties window is shown. The window is refilled only
    /// when it exists, is shown and is not itself the source of the change.
    /// </summary>
    public override void SelectedObjectsChanged(__Array aObjectsSelected,__Array aIfcObjectsSelected,object  oSource,System.Drawing.Color oSelectionColor )
        {
            this.aObjectsSelected=aObjectsSelected;
            this.aIfcSelectedObjects=aIfcObjectsSelected;
            if (!VulcanRTFuncs.Functions.Empty(this.oIfcPropertiesWindow)&&(object)this.oIfcPropertiesWindow!=oSource&&this.lShowIFcPropertyWindow)
            {
                this.oIfcPropertiesWindow.FillByIfcObjects(aIfcObjectsSelected);
            }
        return;
    }
    private IfcPropertiesListFloatWindow _GetIfcPropertyWindow()
        {
            var oIfcPropertiesWindow=new IfcPropertiesListFloatWindow(__Usual.op_Implicit(this),__Usual.op_Implicit(this.oProject));
            return oIfcPropertiesWindow;
    }
    /// <summary>
    /// Switches only when the view is on, so a repeated disconnect notice does not turn it back on.
    /// </summary>
    public override void NotifyIfcDisconnect()
        {
            if (this.lShowIfcDataView)
            {
                this.SwitchIfcDataView();
            }
        return;
    }
    /// <summary>
    /// After the base show, hides the property pane when the data view is off and the viewer pane
    /// when the viewer is off. It then switches the data view when the project already has an EDM.
    /// </summary>
    [ClipperCallingConvention(new string[] { "kState", "nPane" })]
    public override __Usual Show(params __Usual[] a)
    {
        __Usual r__=__Usual._NIL,kState__=__Usual._NIL,nPane__=__Usual._NIL;
        if (a!=null)
        {
            if (a.Length>0)
            {
                kState__=a[0];
            }
            if (a.Length>1)
            {
                nPane__=a[1];
            }
        }
        base.Show(kState__,nPane__);
            if (this.lShowIfcDataView==false)
            {
                this.HidePane(this.nPropertyPane);
            }
            if (this.lShowIFcViewer==false)
            {
                this.HidePane(this.nViewerPane);
            }
            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oProject))&&!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oProject.EDM)))
            {
                this.SwitchIfcDataView();
            }
        return r__;
    }
    /// <summary>
    /// An empty viewer selection becomes an empty IFC array, anything else a one-element array. The
    /// list selection is always cleared, and the viewer is passed as the source.
    /// </summary>
    public override void IfcViewerSelectionChanged(IfcViewerSelectionChangedObject oSelected )
        {
            var sel=new __Array(new __Usual[0]);
            this.SelectedObjectsChanged(sel,(VulcanRTFuncs.Functions.Empty(oSelected)?new __Array(new __Usual[0]):new __Array(new __Usual[]{oSelected})),this.oIfcViewer,System.Drawing.Color.Empty);
        return;
    }
    public override bool ShowIfcDataView {
        get {
            return this.lShowIfcDataView;
        }
    }
    public override bool ShowIfcPropertyWindow {
        get {
            return this.lShowIFcPropertyWindow;
        }
    }
    /// <summary>
    /// Hiding the properties pane also resizes pane 1, keeping its width and giving it the window's
    /// full height. Showing creates the properties window once, reuses it afterwards and fills it
    /// with the stored selection. This window is passed as the source, so the refill is not
    /// skipped.
    /// </summary>
    public override void SwitchIfcPropertyWindow()
        {
            if (this.lShowIFcPropertyWindow)
            {
                this.HidePane(this.nPropertyPane);
                this.SetPaneSize(new Dimension(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.GetPaneSize(1)),"Width"),VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.Size),"Height")),1);
                this.lShowIFcPropertyWindow=false;
            }
            else
            {
                this.ShowPane(this.nPropertyPane);
                if (VulcanRTFuncs.Functions.Empty(this.oIfcPropertiesWindow))
                {
                    this.oIfcPropertiesWindow=this._GetIfcPropertyWindow();
                }
                this.SetPaneClient(new __Usual[]{oIfcPropertiesWindow,this.nPropertyPane});
                this.lShowIFcPropertyWindow=true;
                this.SelectedObjectsChanged(this.aObjectsSelected,this.aIfcSelectedObjects,this,System.Drawing.Color.Empty);
            }
            this.NotifyShowIfcPropertiesChanged();
        return;
    }
    /// <summary>
    /// Does nothing here. Both Switch methods call it after a pane change, so an override can react
    /// to the change.
    /// </summary>
    protected override void NotifyShowIfcPropertiesChanged()
        {
        return;
    }
    /// <summary>
    /// Opening creates a new viewer each time, places it in its pane, subscribes
    /// IfcViewerSelectionChanged and replays the stored selection. Closing disposes the viewer
    /// before hiding its pane. Both paths return true.
    /// </summary>
    public override bool SwitchIfcViewer()
        {
            if (this.lShowIFcViewer==false)
            {
                this.oIfcViewer=new IfcViewerWindow(__Usual.op_Implicit(this),__Usual.op_Implicit(this.oProject));
                this.ShowPane(this.nViewerPane);
                this.lShowIFcViewer=true;
                this.SetPaneClient(new __Usual[]{this.oIfcViewer,this.nViewerPane});
                this.oIfcViewer.SubscribeOnViewerSelectionChanged(IfcViewerSelectionChanged);
                this.SelectedObjectsChanged(this.aObjectsSelected,this.aIfcSelectedObjects,this,System.Drawing.Color.Empty);
            }
            else
            {
                this.DisposeIfcViewer();
                this.HidePane(this.nViewerPane);
                this.lShowIFcViewer=false;
            }
            this.NotifyShowIfcPropertiesChanged();
        return true;
    }
    /// <summary>
    /// Unsubscribing before EndWindow stops the handler from firing on an ended viewer. Clearing
    /// the field afterwards makes a second call do nothing.
    /// </summary>
    private void DisposeIfcViewer()
        {
            if (!VulcanRTFuncs.Functions.Empty(this.oIfcViewer))
            {
                this.oIfcViewer.UnSubscribeOnViewerSelectionChanged(IfcViewerSelectionChanged);
                ((AppWindow)this.oIfcViewer).EndWindow(true);
                this.oIfcViewer=default(IfcViewerWindow);
            }
        return;
    }
    /// <summary>
    /// The viewer is released before the base close runs.
    /// </summary>
    [ClipperCallingConvention(new string[] { "oE" })]
    public override __Usual Close(params __Usual[] a)
    {
        __Usual r__=__Usual._NIL,oE__=__Usual._NIL;
        if (a!=null && a.Length>0)
        {
            oE__=a[0];
        }
        this.DisposeIfcViewer();
        r__=base.Close(oE__);
        return r__;
    }
}
