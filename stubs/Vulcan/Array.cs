// Stand-in for the Vulcan runtime (VulcanRT.dll), which can't be had here: VO's dynamic ARRAY.
// Elements are __Usual values; the language's functions (AAdd, ALen, AScan...) count from 1,
// the compiled code's __GetElement/__SetElement take 0-based indices (one per dimension).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Vulcan
{
	public class __Array : IEnumerable<__Usual>
	{
		internal readonly List<__Usual> _items;

		public __Array() { _items = new List<__Usual>(); }
		public __Array(uint nElements) { _items = new List<__Usual>(new __Usual[nElements]); }
		public __Array(int nElements) : this((uint)Math.Max(0, nElements)) { }
		public __Array(params __Usual[] elements) { _items = new List<__Usual>(elements ?? new __Usual[0]); }
		public __Array(object[] elements) : this()
		{
			foreach (object o in elements) _items.Add(new __Usual(o));
		}

		public uint Length => (uint)_items.Count;
		public int Count => _items.Count;

		public static implicit operator __Array(__Usual[] elements) => new __Array(elements);

		/// <summary>0-based access, as .NET code sees it.</summary>
		public __Usual this[int index]
		{
			get => _items[index];
			set => _items[index] = value;
		}

		public __Usual this[uint index]
		{
			get => _items[(int)index];
			set => _items[(int)index] = value;
		}

		public __Usual this[int index, int index2]
		{
			get => __GetElement(index, index2);
			set => __SetElement(value, index, index2);
		}

		public __Usual __GetElement(int index) => _items[index];
		public __Usual __GetElement(params int[] indices)
		{
			__Usual u = _items[indices[0]];
			for (int i = 1; i < indices.Length; i++) u = ((__Array)u)._items[indices[i]];
			return u;
		}
		public __Usual __SetElement(__Usual value, int index) => _items[index] = value;
		public __Usual __SetElement(__Usual value, params int[] indices)
		{
			__Array a = this;
			for (int i = 0; i < indices.Length - 1; i++) a = (__Array)a._items[indices[i]];
			return a._items[indices[indices.Length - 1]] = value;
		}
		public object __ArrayElement(int index) => _items[index]._value;

		public void Add(__Usual u) => _items.Add(u);
		/// <summary>Any object is a usual in the language (a usual argument keeps the usual form).</summary>
		public void Add(object o) => _items.Add(new __Usual(o));
		public void Insert(int index, __Usual u) => _items.Insert(index, u);
		public void RemoveAt(int index) => _items.RemoveAt(index);
		public void Resize(int newLength)
		{
			if (newLength < _items.Count) _items.RemoveRange(newLength, _items.Count - newLength);
			while (_items.Count < newLength) _items.Add(__Usual._NIL);
		}
		public void Sort(IComparer<__Usual> comparer, int start, int count) => _items.Sort(start, count, comparer);

		/// <summary>1-based position of the first element matching u (or for which the code block
		/// u gives TRUE) among count elements from start; 0 when none. Without exact, strings match
		/// by VO's = (the element starts with u, unless SetExact(TRUE)).</summary>
		public uint Scan(__Usual u, uint start, uint count, bool exact)
		{
			Codeblock cb = u.IsCodeBlock ? (Codeblock)u : null;
			for (uint i = Math.Max(start, 1); i < (ulong)start + count && i <= Length; i++)
			{
				__Usual e = _items[(int)i - 1];
				bool sameKind = e.UsualType == u.UsualType || e.IsNumeric && u.IsNumeric;
				bool hit = cb != null ? (bool)cb.Eval(e, (int)i) : sameKind && (exact ? e == u : __Usual.__InexactEquals(e, u));
				if (hit) return i;
			}
			return 0;
		}

		/// <summary>Deletes element n (1-based): the rest move up, the last becomes NIL, the length stays.</summary>
		public void Delete(uint n)
		{
			if (n < 1 || n > Length) return;
			_items.RemoveAt((int)n - 1);
			_items.Add(__Usual._NIL);
		}

		/// <summary>Inserts a NIL at n (1-based): the last element falls off, the length stays.</summary>
		public void InsertNil(uint n)
		{
			if (n < 1 || n > Length) return;
			_items.Insert((int)n - 1, __Usual._NIL);
			_items.RemoveAt(_items.Count - 1);
		}

		public IEnumerator<__Usual> GetEnumerator() => _items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();

		public override string ToString() => "{[" + _items.Count + "]}";
	}
}

namespace Vulcan
{
	/// <summary>The array functions as methods of the array, as the code calls them (a.AAdd(x), a.ALen()...).</summary>
	public static class ArrayExtensions
	{
		public static __Usual AAdd(this __Array a, __Usual u) { a.Add(u); return u; }
		public static uint ALen(this __Array a) => a == null ? 0u : a.Length;
		public static uint Len(this __Array a) => a == null ? 0u : a.Length;
		public static bool Empty(this __Array a) => a == null || a.Length == 0;
		public static __Array ASize(this __Array a, uint n) { a.Resize((int)n); return a; }
		public static uint AScan(this __Array a, __Usual u) => a.Scan(u, 1, a.Length, false);
		public static uint AScanExact(this __Array a, __Usual u) => a.Scan(u, 1, a.Length, true);
		public static uint AScan(this __Array a, Func<__Usual, bool> f) => a.Scan(new Codeblock(x => f(x)), 1, a.Length, false);
		public static uint AScanExact(this __Array a, Func<__Usual, bool> f) => a.Scan(new Codeblock(x => f(x)), 1, a.Length, true);
		public static __Array ADel(this __Array a, uint n) { a.Delete(n); return a; }
		public static __Array AEval(this __Array a, Codeblock cb)
		{
			for (int i = 1; i <= a.Length; i++) cb.Eval(a[i - 1], i);
			return a;
		}
		public static __Array AEval(this __Array a, Func<__Usual, __Usual> f) => a.AEval(new Codeblock(f));
		/// <summary>Adds the elements of another array at the end.</summary>
		public static __Array AAppend(this __Array a, __Array other)
		{
			if (other != null) foreach (__Usual u in new List<__Usual>(other)) a.Add(u);
			return a;
		}
		public static __Array ACloneShallow(this __Array a) => a == null ? null : new __Array(new List<__Usual>(a).ToArray());
	}
}
