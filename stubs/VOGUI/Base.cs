// Stand-in for the VO GUI and system class libraries (VulcanVOGUIClasses / VulcanVOSystemClasses,
// a GUI toolkit over Win32), which can't be had or run here: a plain stand-in that lets the
// project's code compile and run headless. No window is shown; members keep only the state that
// the code reads back. VObject is the common root that lets every VO object travel in a usual.
using System.Collections.Generic;
using Vulcan;

namespace Vulcan.VO
{
	public class VObject
	{
		public VObject(params __Usual[] args) { }
		public static implicit operator __Usual(VObject o) => new __Usual((object)o);
		public static explicit operator VObject(__Usual u) => (VObject)u.ToObject();
		public virtual __Usual Destroy(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual Axit(params __Usual[] args) => __Usual._NIL;

		internal static __Usual Arg(__Usual[] args, int i) => args != null && i < args.Length ? args[i] : __Usual._NIL;
		internal static object Obj(__Usual[] args, int i) => Arg(args, i).ToObject();
		internal static bool IsNil(__Usual[] args, int i) => Arg(args, i).ToObject() == null;
		internal static int Int(__Usual[] args, int i) { var o = Obj(args, i); return o == null || o is string ? 0 : (int)Arg(args, i); }
		internal static string Str(__Usual[] args, int i) => Obj(args, i) is string s ? s : Obj(args, i)?.ToString() ?? "";
	}
}
