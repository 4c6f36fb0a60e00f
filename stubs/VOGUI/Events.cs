// Stand-in for the VO GUI classes' events: the objects that the event methods receive. Nothing
// raises them here (no Win32 message loop); they carry what they are made with.
using Vulcan;

namespace Vulcan.VO
{
	public class Event : VObject
	{
		public object Window { get; set; }
		public __Usual Message { get; set; }
		public __Usual wParam { get; set; }
		public __Usual lParam { get; set; }
		/// <summary>The Windows message the event came with (VO's exported ivar).</summary>
		public uint uMsg { get; set; }
		/// <summary>VO's forms: (hWnd, uMsg, wParam, lParam, oWindow) from a window procedure, or a copy of another event.</summary>
		public Event(params __Usual[] args)
		{
			if (Obj(args, 0) is Event e) { Window = e.Window; Message = e.Message; uMsg = e.uMsg; wParam = e.wParam; lParam = e.lParam; }
			else if (args != null && args.Length >= 5) { uMsg = (uint)args[1]; Message = args[1]; wParam = args[2]; lParam = args[3]; Window = Obj(args, 4); }
			else Window = Obj(args, 0);
		}
		public static implicit operator Event(__Usual u) => (Event)u.ToObject();
	}
	public class ControlEvent : Event
	{
		public ControlEvent(params __Usual[] args) : base(args) { }
		public virtual object Control { get; set; }
		public virtual __Symbol NameSym => Control is Control c ? c.NameSym : default(__Symbol);
	}
	/// <summary>A control's notification (WM_NOTIFY) that the window passes on to ControlNotify.</summary>
	public class ControlNotifyEvent : ControlEvent
	{
		public ControlNotifyEvent(params __Usual[] args) : base(args) { }
		public virtual __Usual NotifyCode { get; set; }
		public static implicit operator ControlNotifyEvent(__Usual u) => (ControlNotifyEvent)u.ToObject();
	}
	public class MouseEvent : Event
	{
		public MouseEvent(params __Usual[] args) : base(args) { }
		public virtual Point Position { get; set; } = new Point(0, 0);
		public virtual __Usual ButtonID { get; set; }
		public virtual bool IsLeftButton => true;
		public virtual bool IsRightButton => false;
		public virtual bool IsShiftButton => false;
	}
	public class KeyEvent : Event
	{
		public KeyEvent(params __Usual[] args) : base(args) { }
		public virtual __Usual KeyCode { get; set; }
	}
	public class ResizeEvent : Event
	{
		public ResizeEvent(params __Usual[] args) : base(args) { }
		public virtual Dimension Size { get; set; } = new Dimension(0, 0);
		public virtual int Width => Size.Width;
		public virtual int Height => Size.Height;
	}
	public class MenuCommandEvent : Event
	{
		public MenuCommandEvent(params __Usual[] args) : base(args) { }
		public virtual __Usual ItemID { get; set; }
		public virtual __Symbol NameSym { get; set; }
	}
	public class ScrollEvent : ControlEvent
	{
		public ScrollEvent(params __Usual[] args) : base(args) { }
		public virtual __Usual Position { get; set; }
		public virtual __Usual OldPosition { get; set; }
		public virtual __Usual Type { get; set; }
	}
	public class FocusChangeEvent : Event
	{
		public FocusChangeEvent(params __Usual[] args) : base(args) { }
		public virtual bool GotFocus { get; set; }
	}
	public class ControlFocusChangeEvent : ControlEvent
	{
		public ControlFocusChangeEvent(params __Usual[] args) : base(args) { }
		public virtual bool GotFocus { get; set; }
	}
	public class EditFocusChangeEvent : ControlEvent
	{
		public EditFocusChangeEvent(params __Usual[] args) : base(args) { }
		public virtual bool GotFocus { get; set; }
	}
	public class ListViewItemEvent : ControlEvent
	{
		public ListViewItemEvent(params __Usual[] args) : base(args) { }
		public virtual ListViewItem ListViewItem { get; set; }
	}
	public class TreeViewMouseEvent : ControlEvent
	{
		public TreeViewMouseEvent(params __Usual[] args) : base(args) { }
		public virtual TreeViewItem TreeViewItem { get; set; }
		public virtual Point Position { get; set; } = new Point(0, 0);
	}
	public class TreeViewDragEvent : TreeViewMouseEvent
	{
		public TreeViewDragEvent(params __Usual[] args) : base(args) { }
		public virtual bool IsLeftButton { get; set; }
	}
	public class TreeViewEditEvent : ControlEvent
	{
		public TreeViewEditEvent(params __Usual[] args) : base(args) { }
		public virtual TreeViewItem TreeViewItem { get; set; }
		public virtual bool EditBeginning { get; set; }
		public virtual string EditText { get; set; } = "";
	}
	/// <summary>MenuInit's event: the menu about to open (021/014 RoomSurfaceFlatWindow enable/disable its items).</summary>
	public class MenuEvent : Event
	{
		public MenuEvent(params __Usual[] args) : base(args) { }
		public virtual Menu Menu { get; set; }
	}
	/// <summary>DateTimeSelectionChanged's event: the date picked (014 RoomSurfaceTreatmentWindow reloads at it).</summary>
	public class DateTimeSelectedEvent : ControlEvent
	{
		public DateTimeSelectedEvent(params __Usual[] args) : base(args) { }
		public virtual __Usual SelectedDate { get; set; }
	}
	/// <summary>ListViewItemEdit's event: the item, whether the edit begins, and the text typed (021 RoomMeasurementList).</summary>
	public class ListViewEditEvent : ControlEvent
	{
		public ListViewEditEvent(params __Usual[] args) : base(args) { }
		public virtual ListViewItem ListViewItem { get; set; }
		public virtual bool EditBeginning { get; set; }
		public virtual string EditText { get; set; } = "";
	}
}
