// Stand-in for the VO GUI classes' windows (Window, AppWindow, ChildAppWindow, TopAppWindow,
// ShellWindow, SplitWindow, DialogWindow, DataWindow): no Win32 window is made or shown here.
// They keep their owner, caption, size, menu and child controls; the event methods are the
// do-nothing defaults that the program's windows override.
using System.Collections.Generic;
using Vulcan;

namespace Vulcan.VO
{
	public class Window : VObject
	{
		internal readonly List<Control> _controls = new List<Control>();
		/// <summary>The owner window (VO's protected oParent), read and set through Owner.</summary>
		protected __Usual oParent;
		public virtual __Usual Owner { get => oParent; set => oParent = value; }
		public Window(params __Usual[] args) { Owner = Arg(args, 0); }
		/// <summary>Set while the window is being destroyed (VO's protected lInDestroy).</summary>
		protected bool lInDestroy;
		public override __Usual Destroy(params __Usual[] args) { lInDestroy = true; return base.Destroy(args); }

		public virtual string Caption { get; set; } = "";
		public virtual Point Origin { get; set; } = new Point(0, 0);
		public virtual Dimension Size { get; set; } = new Dimension(0, 0);
		public virtual BoundingBox CanvasArea => new BoundingBox(new Point(0, 0), Size);
		public virtual BoundingBox WindowArea => new BoundingBox(Origin, Size);
		public virtual HyperLabel HyperLabel { get; set; }
		public virtual Font Font { get; set; }
		public virtual Pointer Pointer { get; set; }
		/// <summary>The mouse pointer the window shows (VO's protected oPointer).</summary>
		protected Pointer oPointer;
		/// <summary>Redraws the window, or the part of it in the bounding box: nothing is drawn here.</summary>
		public virtual void RePaint() { }
		public virtual void RepaintBoundingBox(BoundingBox oBoundingBox) { }
		public virtual Menu Menu { get; set; }
		public virtual __Usual ContextMenu { get; set; }
		public virtual Icon Icon { get; set; }
		public virtual Icon IconSm { get; set; }
		public virtual Brush Background { get; set; }
		public virtual ToolBar ToolBar { get; set; }
		/// <summary>The window's status bar (VO's protected oStatusBar), made by EnableStatusBar.</summary>
		protected StatusBar oStatusBar;
		public virtual StatusBar StatusBar { get => oStatusBar; set => oStatusBar = value; }
		public virtual Accelerator Accelerator { get; set; }
		public virtual __Usual Status { get; set; }
		public virtual __Usual OwnerAlignment { get; set; }
		public virtual __Usual SuspendUpdate(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual RestoreUpdate(params __Usual[] args) => __Usual._NIL;
		/// <summary>The size of a text in the window's font. No device context can be had here: each character
		/// takes a fixed 8 x 16 pixel cell.</summary>
		public virtual __Usual SizeText(params __Usual[] args) => new Dimension(Str(args, 0).Length * 8, 16);
		public virtual bool IsVisible(params __Usual[] args) => false;
		public virtual bool IsIconic(params __Usual[] args) => false;
		public virtual bool IsZoomed(params __Usual[] args) => false;
		// Internals that the GUI function library (064) uses.
		public virtual int EventReturnValue { get; set; }
		public virtual __Usual SetHandle(params __Usual[] args) => __Usual._NIL;
		public virtual void __ReleaseDC() { }
		public virtual __Usual __HandleListItemDrag(params __Usual[] args) => __Usual._NIL;
		public virtual bool IsEnabled(params __Usual[] args) => true;
		public unsafe virtual void* Handle(params __Usual[] args) => null;
		public unsafe void* hWnd => Handle();
		public virtual __Array GetAllChildren(params __Usual[] args) => new __Array(_controls.ConvertAll(c => new __Usual((object)c)).ToArray());

		public virtual __Usual Show(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual Hide(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual Close(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual EndWindow(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual Enable(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual Disable(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual SetFocus(params __Usual[] args) => __Usual._NIL;
		/// <summary>The image list a drag out of this window shows (its list or tree view's).</summary>
		protected ImageList oDragImageList;
		public virtual ImageList DragImageList { get => oDragImageList; set => oDragImageList = value; }
		// Members that the program's dialog windows (dialogs, split and data windows hosted by
		// VulcanDialogService as IVulcanDialog) override.
		public virtual System.EventHandler<int> DialogClosingEvent { get; set; }
		public virtual void Focus() => SetFocus();
		public unsafe virtual System.IntPtr GetHandle() => (System.IntPtr)Handle();
		public virtual string GetCaption() => Caption;
		public virtual __Usual EndDialog(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual Update(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual Repaint(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual Invalidate(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual Draw(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual Print(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual PostInit(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual PreInit(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual Default(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual Dispatch(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual ToTop(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual Center(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual SetStyle(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual SetExStyle(params __Usual[] args) => __Usual._NIL;

		// Events: the defaults do nothing.
		public virtual __Usual Activate(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual Deactivate(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual ButtonClick(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual ButtonDoubleClick(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual ControlNotify(params __Usual[] args) => __Usual._NIL;
		/// <summary>Whether files may be dropped on the window (no shell drag-and-drop here).</summary>
		public virtual __Usual EnableDragDropClient(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual ControlFocusChange(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual DateTimeSelectionChanged(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual Drop(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual EditChange(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual EditFocusChange(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual Expose(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual FocusChange(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual HelpRequest(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual HorizontalScroll(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual VerticalScroll(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual KeyDown(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual KeyUp(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual ListBoxClick(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual ListBoxSelect(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual ListViewColumnClick(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual ListViewItemChanged(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual ListViewItemDrag(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual ListViewItemEdit(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual ListViewKeyDown(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual ListViewMouseButtonDoubleClick(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual ListViewMouseButtonDown(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual MenuCommand(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual MenuInit(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual MenuSelect(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual MouseButtonDoubleClick(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual MouseButtonDown(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual MouseButtonUp(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual MouseDrag(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual MouseMove(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual Move(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual Notify(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual QueryClose(params __Usual[] args) => true;
		public virtual __Usual Resize(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual TabSelect(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual TabSelectionChanging(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual ToolBarHeightChanged(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual TreeViewItemDrag(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual TreeViewItemEdit(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual TreeViewItemExpanding(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual TreeViewItemExpanded(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual TreeViewKeyDown(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual TreeViewMouseButtonDoubleClick(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual TreeViewMouseButtonDown(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual TreeViewSelectionChanged(params __Usual[] args) => __Usual._NIL;
		public virtual bool _SetFocusToNextChild(object oFrom, bool lNext, bool lTab) => false;
		public virtual bool _DoSetNextFocus(uint hWnd, bool lNext, bool lTab) => false;
		public virtual void Dispose() { }
		public virtual void DISPOSE(bool disposing) { }
		public static implicit operator Window(__Usual u) => (Window)u.ToObject();
	}

	public class AppWindow : Window
	{
		public AppWindow(params __Usual[] args) : base(args) { }
		/// <summary>EnableStatusBar(true or nothing) gives the window its status bar, (false) takes it away.</summary>
		public virtual __Usual EnableStatusBar(params __Usual[] args)
		{
			bool lEnable = args == null || args.Length == 0 || !(Obj(args, 0) is bool b) || b;
			StatusBar = lEnable ? (StatusBar ?? new StatusBar(this)) : null;
			return __Usual._NIL;
		}
		public virtual __Usual EnableBorder(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual EnableVerticalScroll(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual EnableHorizontalScroll(params __Usual[] args) => __Usual._NIL;
	}

	public class ChildAppWindow : AppWindow
	{
		public ChildAppWindow(params __Usual[] args) : base(args) { }
		/// <summary>The inner window VO shows the child's client area in (VO's protected oImp); none here.</summary>
		protected Window oImp;
	}

	public class TopAppWindow : AppWindow
	{
		public TopAppWindow(params __Usual[] args) : base(args) { }
	}

	public class ShellWindow : AppWindow
	{
		public ShellWindow(params __Usual[] args) : base(args) { }
		public virtual void CloseAll(params __Usual[] args) { }
		public virtual __Usual Arrange(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual GetActiveChild(params __Usual[] args) => __Usual._NIL;
	}

	public class SplitWindow : ChildAppWindow
	{
		public virtual Dimension Layout { get; set; } = new Dimension(1, 1);
		public virtual void __ResizeSplitView() { }
		readonly Dictionary<int, object> _panes = new Dictionary<int, object>();
		public SplitWindow(params __Usual[] args) : base(args) { }
		public virtual __Usual SetPaneClient(params __Usual[] args) { _panes[Int(args, 1)] = Obj(args, 0); return __Usual._NIL; }
		public virtual __Usual GetPaneClient(params __Usual[] args) => _panes.TryGetValue(Int(args, 0), out var o) ? new __Usual(o) : __Usual._NIL;
		readonly Dictionary<int, Dimension> _paneSizes = new Dictionary<int, Dimension>();
		/// <summary>The split view control that holds the panes (VO's protected oSplitView).</summary>
		protected object oSplitView = new object();
		/// <summary>Keeps the size given to a pane (SetPaneSize(dimension, pane)); GetPaneSize(pane) gives it back.</summary>
		public virtual __Usual SetPaneSize(params __Usual[] args) { if (Obj(args, 0) is Dimension d) _paneSizes[Int(args, 1)] = d; return __Usual._NIL; }
		public virtual __Usual GetPaneSize(params __Usual[] args) => new __Usual((object)(_paneSizes.TryGetValue(Int(args, 0), out var d) ? d : new Dimension(0, 0)));
		public virtual __Usual HidePane(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual ShowPane(params __Usual[] args) => __Usual._NIL;
	}

	public class DialogWindow : Window
	{
		public __Usual Result { get; set; }
		public bool IsModal { get; }
		public unsafe void* __lpfnOldDlgProc;
		public DialogWindow(params __Usual[] args) : base(args) { IsModal = Arg(args, 2).ToObject() is bool b && b; }
		public override __Usual EndDialog(params __Usual[] args) { Result = Arg(args, 0); return __Usual._NIL; }
		public virtual __Usual ExecModal(params __Usual[] args) => __Usual._NIL;

		// Members that the program's dialogs override (progress and tree dialogs).
		public virtual __Array Fields { get; } = new __Array();
		public virtual __Array Values { get; set; } = new __Array();
		public virtual __Array Id { get; } = new __Array();
		public virtual __Array SelectedItems { get; } = new __Array();
		public virtual __Array SelectedItemFuncNos { get; } = new __Array();
		public virtual __Array SelectedLevels { get; } = new __Array();
		public virtual void OKButton() { }
		public virtual void CancelButton() { }
		public virtual void Checkboxes(bool lOn) { }
		public virtual string ProgressText { get; set; } = "";
		public virtual Range Range { get; set; } = new Range(0, 100);
		public virtual int Position { get; set; }
		public virtual bool IsCanceled { get; set; }
		public virtual void AdvanceProgress(params __Usual[] args) { }
		public virtual void AdvanceProgressSteps(int nSteps) { }
		public virtual void AppendProgress(string cText) { }
		public virtual void EnableCancelButton(params __Usual[] args) { }
		public virtual bool ReadOnly { get; set; }
		public virtual string TextValue { get; set; } = "";
	}

	public class ModelessDialog : DialogWindow
	{
		public ModelessDialog(params __Usual[] args) : base(args) { }
	}

	public class DataWindow : ChildAppWindow
	{
		public DataWindow(params __Usual[] args) : base(args) { }
		/// <summary>Whether the window's data was edited since it was loaded or saved (VO's protected lChanged).</summary>
		protected bool lChanged;
		/// <summary>The value of the window's data control named by the symbol (its hyper label's name); NIL when none.</summary>
		public virtual __Usual FIELDGET(__Symbol symField) => _controls.Find(c => c.NameSym.Equals(symField))?.Value ?? __Usual._NIL;
		/// <summary>Sets the value of the data control named by the symbol and marks the window changed; returns the value.</summary>
		public virtual __Usual FIELDPUT(__Symbol symField, __Usual uValue)
		{
			var c = _controls.Find(x => x.NameSym.Equals(symField));
			if (c != null) { c.Value = uValue; lChanged = true; }
			return uValue;
		}
	}
}
