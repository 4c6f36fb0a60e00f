// Stand-in for the Vulcan runtime (VulcanRT.dll), which can't be had here: VO's PSZ, a pointer to
// a zero-terminated ANSI string, kept here as the managed string (and an unmanaged copy on demand).
using System;
using System.Runtime.InteropServices;

namespace Vulcan
{
	public unsafe struct __Psz
	{
		private readonly string _s;
		private readonly IntPtr _p;

		public __Psz(string s) { _s = s; _p = IntPtr.Zero; }
		public __Psz(IntPtr p) { _p = p; _s = p == IntPtr.Zero ? null : Marshal.PtrToStringAnsi(p); }
		public __Psz(void* p) : this(new IntPtr(p)) { }
		public __Psz(sbyte* p) : this(new IntPtr(p)) { }

		public bool IsNull => _s == null;
		public IntPtr Address => _p != IntPtr.Zero || _s == null ? _p : Marshal.StringToHGlobalAnsi(_s);

		public static __Psz op_Implicit(string s) => new __Psz(s);
		public static implicit operator string(__Psz p) => p._s;
		public static explicit operator __Psz(string s) => new __Psz(s);
		public static implicit operator void*(__Psz p) => p.Address.ToPointer();
		public static implicit operator __Psz(void* p) => new __Psz(p);
		public static implicit operator IntPtr(__Psz p) => p.Address;
		public static explicit operator int(__Psz p) => (int)p.Address.ToInt64();
		public static explicit operator __Psz(int address) => new __Psz(new IntPtr(address));
		public override string ToString() => _s;
	}
}
