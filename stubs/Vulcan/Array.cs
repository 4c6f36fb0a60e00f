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
		public __Array(__Usual[] elements) { _items = new List<__Usual>(elements ?? new __Usual[0]); }
		public __Array(IEnumerable<__Usual> elements) { _items = new List<__Usual>(elements); }
		public __Array(object[] elements) : this()
		{
			foreach (object o in elements) _items.Add(new __Usual(o));
		}

		public uint Length => (uint)_items.Count;

		/// <summary>0-based access, as .NET code sees it.</summary>
		public __Usual this[int index]
		{
			get => _items[index];
			set => _items[index] = value;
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
		public void Insert(int index, __Usual u) => _items.Insert(index, u);
		public void RemoveAt(int index) => _items.RemoveAt(index);
		public void Resize(int newLength)
		{
			if (newLength < _items.Count) _items.RemoveRange(newLength, _items.Count - newLength);
			while (_items.Count < newLength) _items.Add(__Usual._NIL);
		}
		public void Sort(IComparer<__Usual> comparer, int start, int count) => _items.Sort(start, count, comparer);

		public IEnumerator<__Usual> GetEnumerator() => _items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();

		public override string ToString() => "{[" + _items.Count + "]}";
	}
}
