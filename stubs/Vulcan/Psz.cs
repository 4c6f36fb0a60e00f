// Stand-in for the Vulcan runtime (VulcanRT.dll), which can't be had here: VO's PSZ, a pointer to
// a zero-terminated ANSI string. It holds only the pointer, so it passes to Win32 as VO passes it;
// a PSZ made from a string holds an unmanaged copy of it (as VO's String2Psz, never freed here).
using System;
using System.Runtime.InteropServices;

namespace Vulcan
{
	public unsafe struct __Psz
	{
		private readonly IntPtr _p;

		public __Psz(string s) { _p = s == null ? IntPtr.Zero : Marshal.StringToHGlobalAnsi(s); }
		public __Psz(IntPtr p) { _p = p; }
		public __Psz(void* p) : this(new IntPtr(p)) { }
		public __Psz(sbyte* p) : this(new IntPtr(p)) { }

		public bool IsNull => _p == IntPtr.Zero;
		public IntPtr Address => _p;

		public static __Psz op_Implicit(string s) => new __Psz(s);
		/// <summary>A PSZ that is a number rather than a string (e.g. a resource id), as the code calls it.</summary>
		public static __Psz op_Implicit(void* p) => new __Psz(p);
		public static implicit operator string(__Psz p) => p.ToString();
		public static explicit operator __Psz(string s) => new __Psz(s);
		public static implicit operator void*(__Psz p) => p.Address.ToPointer();
		public static explicit operator __Psz(void* p) => new __Psz(p);
		public static implicit operator IntPtr(__Psz p) => p.Address;
		public static explicit operator int(__Psz p) => (int)p.Address.ToInt64();
		public static explicit operator __Psz(int address) => new __Psz(new IntPtr(address));
		/// <summary>An atom or resource number as a PSZ (MAKEINTATOM).</summary>
		public static explicit operator __Psz(uint atom) => new __Psz(new IntPtr((long)atom));
		public override string ToString() => _p == IntPtr.Zero ? null : Marshal.PtrToStringAnsi(_p);
	}
}
