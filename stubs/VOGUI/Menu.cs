// Stand-in for the VO GUI classes' Menu: no Win32 menu is made; it keeps its items and their
// enabled/checked state for the code to read back.
using System.Collections.Generic;
using Vulcan;

namespace Vulcan.VO
{
	public class Menu : VObject
	{
		readonly List<__Usual[]> _items = new List<__Usual[]>();
		readonly HashSet<int> _disabled = new HashSet<int>(), _checked = new HashSet<int>();
		public Menu(params __Usual[] args) { }
		public virtual ToolBar ToolBar { get; set; }
		public virtual Accelerator Accelerator { get; set; }
		readonly Dictionary<int, __Usual> _registered = new Dictionary<int, __Usual>();
		/// <summary>Keeps the hyper label registered for an item id (HyperLabel(n) reads it back).</summary>
		public virtual __Usual RegisterItem(params __Usual[] args) { _registered[Int(args, 0)] = Arg(args, 1); return true; }
		public virtual __Usual UnregisterItem(params __Usual[] args) => _registered.Remove(Int(args, 0));
		public virtual __Usual HyperLabel(params __Usual[] args) => _registered.TryGetValue(Int(args, 0), out var h) ? h : __Usual._NIL;
		public virtual __Usual AppendItem(params __Usual[] args) { _items.Add(new[] { Arg(args, 0), Arg(args, 1) }); return true; }
		public virtual __Usual InsertItem(params __Usual[] args) => AppendItem(args);
		public virtual __Usual DeleteItem(params __Usual[] args) => true;
		public virtual int ItemCount => _items.Count;
		public virtual __Usual EnableItem(params __Usual[] args) { _disabled.Remove(Int(args, 0)); return true; }
		public virtual __Usual DisableItem(params __Usual[] args) { _disabled.Add(Int(args, 0)); return true; }
		public virtual __Usual CheckItem(params __Usual[] args) { _checked.Add(Int(args, 0)); return true; }
		public virtual __Usual UncheckItem(params __Usual[] args) { _checked.Remove(Int(args, 0)); return true; }
		public virtual bool IsItemEnabled(params __Usual[] args) => !_disabled.Contains(Int(args, 0));
		public virtual bool IsItemChecked(params __Usual[] args) => _checked.Contains(Int(args, 0));
		/// <summary>No Win32 menu handle is made here.</summary>
		protected unsafe void* hMenu => null;
		int _autoUpdate = -1;
		readonly List<Menu> _children = new List<Menu>();
		/// <summary>The position of the submenu that lists the open windows.</summary>
		public virtual __Usual SetAutoUpdate(params __Usual[] args) { _autoUpdate = Int(args, 0); return __Usual._NIL; }
		public virtual __Usual GetAutoUpdate(params __Usual[] args) => _autoUpdate;
		/// <summary>The menu a submenu hangs in, and the submenus of a menu.</summary>
		public virtual Menu Parent { get; private set; }
		public virtual __Usual SetParent(params __Usual[] args) { Parent = Obj(args, 0) as Menu; return __Usual._NIL; }
		public virtual __Usual AddChild(params __Usual[] args) { if (Obj(args, 0) is Menu m) _children.Add(m); return __Usual._NIL; }
		public virtual __Usual ShowAsPopup(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual GetSubMenu(params __Usual[] args) => __Usual._NIL;
		public unsafe virtual void* Handle(params __Usual[] args) => null;
		public static implicit operator Menu(__Usual u) => (Menu)u.ToObject();
	}
}
