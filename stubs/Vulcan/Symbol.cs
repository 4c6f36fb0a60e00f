// Stand-in for the Vulcan runtime (VulcanRT.dll), which can't be had here: VO's SYMBOL, an
// upper-cased name (#FOO) compared by name.
using System;

namespace Vulcan
{
	public struct __Symbol : IEquatable<__Symbol>
	{
		private readonly string _name;

		public __Symbol(string name) : this(name, true) { }
		public __Symbol(string name, bool upper)
		{
			_name = upper ? name?.ToUpperInvariant() : name;
			if (_name != null) _atoms.GetOrAdd(_name, n => (uint)_atoms.Count + 1);
		}

		public __Symbol(__Symbol s1, __Symbol s2) : this(s1.ToString() + s2.ToString(), false) { }
		public __Symbol(__Symbol s1, __Symbol s2, __Symbol s3) : this(s1.ToString() + s2.ToString() + s3.ToString(), false) { }

		private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, uint> _atoms = new System.Collections.Concurrent.ConcurrentDictionary<string, uint>();
		/// <summary>The number of distinct symbols made so far (VO's atom table).</summary>
		public static uint MaxAtom() => (uint)_atoms.Count;
		public __Psz SysGetAtomName() => new __Psz(_name);

		public bool IsEmpty => string.IsNullOrEmpty(_name);

		public static __Symbol Get(string s) => new __Symbol(s);
		public static __Symbol F(string s) => new __Symbol(s);

		public static implicit operator string(__Symbol s) => s._name ?? "";
		public static implicit operator __Symbol(string s) => new __Symbol(s);
		/// <summary>The symbol's number in the atom table (VO converts a SYMBOL to DWORD so).</summary>
		public static explicit operator uint(__Symbol s) => s._name == null ? 0u : _atoms.GetOrAdd(s._name, n => (uint)_atoms.Count + 1);

		public bool Equals(__Symbol other) => string.Equals(_name ?? "", other._name ?? "", StringComparison.Ordinal);
		public override bool Equals(object obj) => obj is __Symbol s && Equals(s);
		public override int GetHashCode() => (_name ?? "").GetHashCode();
		public override string ToString() => _name ?? "";
	}
}
