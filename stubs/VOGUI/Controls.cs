// Stand-in for the VO GUI classes' controls (Control, TextControl, edits, buttons, list boxes,
// combo boxes, tab control, tool bar, status bar, scroll bars...): no Win32 control is made. Each
// keeps its owner, id, caption/text, value, state and item list for the code to read back.
using System.Collections.Generic;
using Vulcan;

namespace Vulcan.VO
{
	public class Control : VObject
	{
		public virtual __Usual Owner { get; set; }
		public __Usual ControlID { get; }
		public Control(params __Usual[] args)
		{
			Owner = Arg(args, 0);
			var id = Arg(args, 1);
			ControlID = id.ToObject() is ResourceID r ? r.ID : id;
			if (Owner.ToObject() is Window w) w._controls.Add(this);
		}
		public virtual __Usual Caption { get; set; } = "";
		public virtual __Usual TextValue { get; set; } = "";
		public virtual __Usual Value { get; set; }
		public virtual __Usual ReadOnly { get; set; } = false;
		public virtual __Usual ToolTipText { get; set; }
		public virtual Point Origin { get; set; } = new Point(0, 0);
		public virtual Dimension Size { get; set; } = new Dimension(0, 0);
		public virtual HyperLabel HyperLabel { get; set; }
		public virtual FieldSpec FieldSpec { get; set; }
		public virtual Font Font { get; set; }
		/// <summary>The font the control draws with (its own, as no window gives one here).</summary>
		public virtual Font ControlFont { get => Font; set => Font = value; }
		/// <summary>Whether the user changed the value since it was last set by the program.</summary>
		public virtual bool ValueChanged { get; set; }
		public virtual __Usual Background { get; set; }
		public virtual __Usual TextColor { get; set; }
		public virtual __Usual ContextMenu { get; set; }
		public virtual __Usual OwnerAlignment { get; set; }
		// Internals that the GUI function library (064) uses.
		public virtual int EventReturnValue { get; set; }
		public ControlWindow __ControlWindow;
		public unsafe void* __lpfnDefaultProc;
		public virtual __Symbol NameSym => HyperLabel != null ? HyperLabel.NameSym : default(__Symbol);
		public virtual bool IsVisible(params __Usual[] args) => _visible;
		public virtual bool IsEnabled(params __Usual[] args) => _enabled;
		bool _visible = true, _enabled = true;
		public unsafe virtual void* Handle(params __Usual[] args) => null;
		public virtual __Usual Show(params __Usual[] args) { _visible = true; return __Usual._NIL; }
		public virtual __Usual Hide(params __Usual[] args) { _visible = false; return __Usual._NIL; }
		public virtual __Usual Enable(params __Usual[] args) { _enabled = true; return __Usual._NIL; }
		public virtual __Usual Disable(params __Usual[] args) { _enabled = false; return __Usual._NIL; }
		public virtual __Usual SetFocus(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual SetStyle(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual SetExStyle(params __Usual[] args) => __Usual._NIL;
		public virtual bool HasStyle(params __Usual[] args) => false;
		public virtual __Usual Create(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual Dispatch(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual Default(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual Move(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual Resize(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual Expose(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual FocusChange(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual KeyDown(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual KeyUp(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual MouseButtonDown(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual MouseButtonUp(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual MouseButtonDoubleClick(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual MouseDrag(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual MouseMove(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual Drop(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual Notify(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual Update(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual Paint(params __Usual[] args) => __Usual._NIL;
		public unsafe virtual void* __ToolTipHandle(params __Usual[] args) => null;
		public static implicit operator Control(__Usual u) => (Control)u.ToObject();
	}

	public class TextControl : Control
	{
		public TextControl(params __Usual[] args) : base(args) { if (args.Length > 3) Caption = Arg(args, 3); }
		public virtual __Usual CurrentText { get => TextValue; set => TextValue = value; }
		/// <summary>The grey hint shown in an empty edit; nothing is drawn here.</summary>
		public virtual __Usual SetCueBanner(params __Usual[] args) => true;
	}

	public class Edit : TextControl
	{
		public Edit(params __Usual[] args) : base(args) { }
		/// <summary>An edit shows the value given to it: assigning Value writes its text as well.</summary>
		public override __Usual Value
		{
			get => base.Value;
			set { base.Value = value; TextValue = value.ToObject() == null ? "" : value.ToObject() as string ?? value.ToString(); }
		}
		public virtual Selection Selection { get; set; } = new Selection(0, 0);
		public virtual __Usual Picture { get; set; }
		public virtual __Usual SelectAll(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual Clear(params __Usual[] args) { TextValue = ""; return __Usual._NIL; }
		public virtual __Usual Cut(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual Copy(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual Paste(params __Usual[] args) => __Usual._NIL;
	}

	public class SingleLineEdit : Edit
	{
		public SingleLineEdit(params __Usual[] args) : base(args) { }
		/// <summary>What gaining the focus selects in the edit (VO's focus-select style).</summary>
		protected int wFocusSel;
		// Members that the program's spinner edit overrides.
		public virtual __Usual Spinner { get; set; }
		public virtual __Usual IsWrapping { get; set; }
		public virtual __Usual MaxValue { get; set; }
		public virtual __Usual MinValue { get; set; }
		public virtual __Usual Position { get; set; }
		public virtual __Usual SetRange(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual UpdateFromSpinner(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual FillUsing(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual RunMethodOwner(params __Usual[] args) => __Usual._NIL;
		/// <summary>The edit's display template from a picture and a value type (picture, type, template): the picture is kept.</summary>
		public virtual __Usual CreateFormattedString(params __Usual[] args) { Picture = Arg(args, 0); return __Usual._NIL; }
	}

	/// <summary>The right-aligned single line edit (numbers).</summary>
	public class rightSLE : SingleLineEdit
	{
		public rightSLE(params __Usual[] args) : base(args) { }
		/// <summary>The Enter key's hook that the program's search edits override; no key reaches it here.</summary>
		public virtual int ProcessEnter(params __Usual[] args) => 0;
	}

	public class MultiLineEdit : Edit
	{
		public MultiLineEdit(params __Usual[] args) : base(args) { }
		public virtual __Usual ScrollVertical(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual SelectNone(params __Usual[] args) => __Usual._NIL;
		public virtual int LineCount => string.IsNullOrEmpty((string)TextValue) ? 0 : ((string)TextValue).Split('\n').Length;
		/// <summary>Line n (1-based) of the text, at most nMax characters; "" past the last line.</summary>
		public virtual __Usual GetLine(params __Usual[] args)
		{
			string[] lines = ((string)TextValue ?? "").Split('\n');
			int n = Int(args, 0), max = IsNil(args, 1) ? int.MaxValue : Int(args, 1);
			if (n < 1 || n > lines.Length) return "";
			string l = lines[n - 1].TrimEnd('\r');
			return l.Length > max ? l.Substring(0, max) : l;
		}
	}

	public class RichEdit : MultiLineEdit
	{
		public RichEdit(params __Usual[] args) : base(args) { }
		public unsafe void* __StreamPos;
	}

	public class Button : TextControl
	{
		public Button(params __Usual[] args) : base(args) { }
		public virtual __Usual Image { get; set; }
	}

	public class PushButton : Button
	{
		public PushButton(params __Usual[] args) : base(args) { }
	}

	public class CheckBox : Button
	{
		public CheckBox(params __Usual[] args) : base(args) { }
		public virtual bool Checked { get => Value.ToObject() is bool b && b; set => Value = value; }
	}

	public class RadioButton : Button
	{
		public RadioButton(params __Usual[] args) : base(args) { }
		public virtual bool Pressed { get => Value.ToObject() is bool b && b; set => Value = value; }
	}

	public class GroupBox : TextControl
	{
		public GroupBox(params __Usual[] args) : base(args) { }
	}

	public class RadioButtonGroup : GroupBox
	{
		public RadioButtonGroup(params __Usual[] args) : base(args) { }
		readonly List<__Usual> _buttons = new List<__Usual>();
		/// <summary>Takes the group's buttons from an array of {button, value} pairs (or of buttons).</summary>
		public virtual __Usual FillUsing(params __Usual[] args)
		{
			_buttons.Clear();
			if (Obj(args, 0) is __Array a)
				for (int i = 0; i < (int)a.Length; i++)
					_buttons.Add(a.__GetElement(i).ToObject() is __Array p ? p.__GetElement(0) : a.__GetElement(i));
			return __Usual._NIL;
		}
		/// <summary>The group's n-th button (1-based); NIL past the last.</summary>
		public virtual __Usual Button(params __Usual[] args) { int n = Int(args, 0); return n >= 1 && n <= _buttons.Count ? _buttons[n - 1] : __Usual._NIL; }
	}

	public class FixedText : TextControl
	{
		public FixedText(params __Usual[] args) : base(args) { }
		/// <summary>Whether the text is drawn by the control itself (VO's internal flag; nothing is drawn here).</summary>
		protected bool lUseDrawText;
		public virtual __Usual SetDrawStyle(params __Usual[] args) => __Usual._NIL;
	}

	/// <summary>The window that wraps a control when it is used as a window.</summary>
	public class ControlWindow : Window
	{
		public ControlWindow(params __Usual[] args) : base(args) { }
	}

	public class FixedIcon : Control
	{
		public FixedIcon(params __Usual[] args) : base(args) { }
		public virtual Icon Icon { get; set; }
		public virtual __Usual SetIcon(params __Usual[] args) { Icon = Obj(args, 0) as Icon; return __Usual._NIL; }
	}

	public class CustomControl : Control
	{
		public CustomControl(params __Usual[] args) : base(args) { }
	}

	public class BaseListBox : TextControl
	{
		internal readonly List<__Usual[]> _items = new List<__Usual[]>();
		int _sel;
		public BaseListBox(params __Usual[] args) : base(args) { }
		public virtual int ItemCount => _items.Count;
		public virtual int CurrentItemNo { get => _sel; set => _sel = value; }
		public virtual string CurrentItem => _sel > 0 && _sel <= _items.Count ? (string)_items[_sel - 1][0] : "";
		public virtual __Usual AddItem(params __Usual[] args)
		{
			int at = Int(args, 1);
			var item = new[] { Arg(args, 0), Arg(args, 2) };
			if (at > 0 && at <= _items.Count) _items.Insert(at - 1, item); else { _items.Add(item); at = _items.Count; }
			return at;
		}
		public virtual __Usual DeleteItem(params __Usual[] args) { int i = Int(args, 0); if (i > 0 && i <= _items.Count) _items.RemoveAt(i - 1); return true; }
		public virtual __Usual DeleteAll(params __Usual[] args) { _items.Clear(); _sel = 0; _selected.Clear(); return true; }
		public virtual __Usual GetItem(params __Usual[] args) { int i = Int(args, 0); return i > 0 && i <= _items.Count ? _items[i - 1][0] : (__Usual)""; }
		public virtual __Usual GetItemValue(params __Usual[] args) { int i = Int(args, 0); return i > 0 && i <= _items.Count ? _items[i - 1][1] : __Usual._NIL; }
		public virtual __Usual FindItem(params __Usual[] args)
		{
			string s = Str(args, 0);
			for (int i = 0; i < _items.Count; i++) if (((string)_items[i][0]).StartsWith(s)) return i + 1;
			return 0;
		}
		public virtual __Usual SelectItem(params __Usual[] args) { _sel = Int(args, 0); if (_sel > 0) _selected.Add(_sel); return true; }
		readonly SortedSet<int> _selected = new SortedSet<int>();
		int _walk;
		/// <summary>The selected items (1-based), walked with FirstSelected and NextSelected; 0 when none is left.</summary>
		public virtual int SelectedCount => _selected.Count;
		public virtual __Usual FirstSelected(params __Usual[] args) { _walk = 0; return NextSelected(); }
		public virtual __Usual NextSelected(params __Usual[] args)
		{
			foreach (int i in _selected) if (i > _walk) { _walk = i; return i; }
			return 0;
		}
		public virtual __Usual Clear(params __Usual[] args) => DeleteAll();
		public virtual __Usual FillUsing(params __Usual[] args)
		{
			_items.Clear();
			if (Obj(args, 0) is __Array a)
				for (int i = 0; i < (int)a.Length; i++)
				{
					var e = a[i];
					if (e.ToObject() is __Array pair) _items.Add(new[] { pair[0], pair[(int)pair.Length >= 2 ? 1 : 0] });
					else _items.Add(new[] { e, e });
				}
			return __Usual._NIL;
		}
	}

	public class ListBox : BaseListBox
	{
		public ListBox(params __Usual[] args) : base(args) { }
	}

	public class ComboBox : ListBox
	{
		public ComboBox(params __Usual[] args) : base(args) { ComboType = Arg(args, 4); }
		/// <summary>The kind the code made it as (VO's kComboType: 1 simple, 2 drop-down with an edit, 3 drop-down list).</summary>
		public __Usual ComboType { get; }
		public override __Usual CurrentText { get; set; } = "";
	}

	/// <summary>VO's extended combo box (items with images); here a plain ComboBox.</summary>
	public class ComboBoxEx : ComboBox
	{
		public ComboBoxEx(params __Usual[] args) : base(args) { }
	}

	public class TabControl : TextControl
	{
		readonly List<object[]> _pages = new List<object[]>();
		protected __Array aPages = new __Array();
		public TabControl(params __Usual[] args) : base(args) { }
		public virtual __Usual SelectedTabPage { get; set; }
		public virtual int TabCount => _pages.Count;
		/// <summary>Keeps the page (symbol, caption, page; aPages holds {symbol, page} as VO's does); the first becomes the selected one.</summary>
		public virtual __Usual AppendTab(params __Usual[] args)
		{
			_pages.Add(new[] { Obj(args, 0), Obj(args, 1), Obj(args, 2) });
			aPages.Add(new __Array(Arg(args, 0), Arg(args, 2)));
			if (SelectedTabPage.ToObject() == null) SelectedTabPage = Arg(args, 2);
			return true;
		}
		/// <summary>
		/// InsertTab(nPosition, symbol, caption, page, image): the page at the 1-based position (1 is
		/// the first tab; past the end it is appended).
		/// </summary>
		public virtual __Usual InsertTab(params __Usual[] args)
		{
			int nIndex = System.Math.Max(0, System.Math.Min(_pages.Count, Int(args, 0) - 1));
			_pages.Insert(nIndex, new[] { Obj(args, 1), Obj(args, 2), Obj(args, 3) });
			aPages.Insert(nIndex, new __Array(Arg(args, 1), Arg(args, 3)));
			if (SelectedTabPage.ToObject() == null) SelectedTabPage = Arg(args, 3);
			return true;
		}
		__Usual _selectedTab;
		/// <summary>Makes the page of the given symbol the selected one (SelectedTab, CurrentPage).</summary>
		public virtual __Usual SelectTab(params __Usual[] args)
		{
			foreach (var p in _pages) if (Equals(p[0], Obj(args, 0))) { _selectedTab = Arg(args, 0); SelectedTabPage = new __Usual(p[2]); return true; }
			return false;
		}
		public virtual __Usual SelectedTab => _selectedTab.ToObject() != null ? _selectedTab : (_pages.Count > 0 ? new __Usual(_pages[0][0]) : __Usual._NIL);
		public virtual __Usual CurrentPage => SelectedTabPage;
		public virtual __Usual GetCaption(params __Usual[] args)
		{
			foreach (var p in _pages) if (Equals(p[0], Obj(args, 0))) return new __Usual(p[1]);
			return "";
		}
		public virtual __Usual SetCaption(params __Usual[] args)
		{
			foreach (var p in _pages) if (Equals(p[0], Obj(args, 0))) { p[1] = Obj(args, 1); return true; }
			return false;
		}
		public virtual __Usual GetTabPage(params __Usual[] args)
		{
			var k = Obj(args, 0);
			foreach (var p in _pages) if (Equals(p[0], k)) return new __Usual(p[2]);
			return __Usual._NIL;
		}
		public virtual __Usual DeleteTab(params __Usual[] args) => true;
		/// <summary>The symbol of the page at the (0-based) position of the tab strip.</summary>
		public virtual __Symbol __GetSymbolFromIndex(int nIndex) => GetTabPageSymName(nIndex + 1);
		public virtual void SelectAll() { }
		public virtual __Symbol GetTabPageSymName(int nPage) => _pages.Count >= nPage && nPage > 0 && _pages[nPage - 1][0] is __Symbol s ? s : default(__Symbol);
	}

	public class ToolBar : Control
	{
		public ToolBar(params __Usual[] args) : base(args) { }
		public virtual __Usual AppendItem(params __Usual[] args) => true;
		public virtual __Usual EnableItem(params __Usual[] args) => true;
		public virtual __Usual DisableItem(params __Usual[] args) => true;
		public virtual __Usual DeleteItem(params __Usual[] args) => true;
		public virtual __Usual PressItem(params __Usual[] args) => true;
		public virtual __Usual UnPressItem(params __Usual[] args) => true;
		public virtual __Usual ClickItem(params __Usual[] args) => true;
		public virtual __Usual UnClickItem(params __Usual[] args) => true;
		public virtual __Usual AddTipText(params __Usual[] args) => true;
		public virtual __Usual ChangeTipText(params __Usual[] args) => true;
		readonly Dictionary<uint, string> _buttonTexts = new Dictionary<uint, string>();
		/// <summary>Keeps the caption given to a button (by its id).</summary>
		public virtual void SetButtonText(uint nButtonID, string cText) { _buttonTexts[nButtonID] = cText; }
		/// <summary>AddBand(symbol, control, position, minimum width, minimum height, text): no band is drawn.</summary>
		public virtual __Usual AddBand(params __Usual[] args) => true;
	}

	public class StatusBar : Control
	{
		public StatusBar(params __Usual[] args) : base(args) { }
		public virtual __Usual SetText(params __Usual[] args) { TextValue = Str(args, 0); return __Usual._NIL; }
		/// <summary>The text that stays in the bar while passing messages come and go.</summary>
		public virtual __Usual PermanentText { get; set; } = "";
	}

	public class ScrollBar : Control
	{
		public ScrollBar(params __Usual[] args) : base(args) { }
		public virtual Range Range { get; set; } = new Range(0, 0);
		public virtual int ThumbPosition { get; set; }
		public virtual int PageSize { get; set; }
		/// <summary>How far a click in the shaft (BlockSize) or on an arrow (UnitSize) moves the thumb.</summary>
		public virtual int BlockSize { get; set; }
		public virtual int UnitSize { get; set; }
		public virtual __Usual SetRange(params __Usual[] args) => __Usual._NIL;
	}

	public class HorizontalScrollBar : ScrollBar
	{
		public HorizontalScrollBar(params __Usual[] args) : base(args) { }
	}

	public class VerticalScrollBar : ScrollBar
	{
		public VerticalScrollBar(params __Usual[] args) : base(args) { }
	}

	public class WindowVerticalScrollBar : VerticalScrollBar
	{
		public WindowVerticalScrollBar(params __Usual[] args) : base(args) { }
	}

	public class ProgressBar : Control
	{
		public ProgressBar(params __Usual[] args) : base(args) { }
		public virtual Range Range { get; set; } = new Range(0, 100);
		public virtual int Position { get; set; }
		public virtual __Usual UnitSize { get; set; } = 1;
		/// <summary>Advance(n) moves the bar n on, Advance() one unit (UnitSize).</summary>
		public virtual __Usual Advance(params __Usual[] args) { Position += args.Length > 0 ? Int(args, 0) : (int)UnitSize; return Position; }
	}

	public class VerticalSpinner : Control
	{
		public VerticalSpinner(params __Usual[] args) : base(args) { }
		public virtual __Usual Client { get; set; }
		public virtual Range Range { get; set; } = new Range(0, 100);
		public virtual int Position { get; set; }
	}

	public class DateTimePicker : TextControl
	{
		public DateTimePicker(params __Usual[] args) : base(args) { }
		public virtual __Usual SelectedDate { get; set; }
		public virtual __Usual SelectedTime { get; set; }
		public virtual __Usual Format { get; set; }
		public virtual __Usual SetDateTime(params __Usual[] args) { SelectedDate = Arg(args, 0); SelectedTime = Arg(args, 1); return true; }
		public virtual string ISODateTimeText { get; set; } = "";
		public virtual __Usual DateRange { get; set; }
	}

	/// <summary>The earliest and latest date a date picker takes.</summary>
	public class DateRange : VObject
	{
		public __Usual Min { get; set; }
		public __Usual Max { get; set; }
		public DateRange(params __Usual[] args) { Min = Arg(args, 0); Max = Arg(args, 1); }
	}
}
