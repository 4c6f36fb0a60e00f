/*
 * Maps uint keys to __Usual values using two parallel VO arrays of slots plus a HashTable that
 * maps each key to its 1-based slot position, where 0 means not found. Remove only clears a slot
 * to NIL and rebuilds the table. Put compacts cleared slots away only when the slot count reaches
 * the table's Size. The field nSize counts live entries, while ALen of the arrays counts slots,
 * including cleared ones.
 */
using System;
using Vulcan;
using Vulcan.Internal;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;

namespace Vo.Library
{
	public class HashMap
	{
		protected uint nInitialHashSize;
		protected uint nExpandSize;
		protected uint nSize;
		protected HashTable oHashTable;
		protected Vulcan.__Array aValues;
		protected Vulcan.__Array aKeys;


		/// <summary>
		/// Resets the map to an empty table set up with nInitialHashSize; the constructor depends
		/// on this to create the initial state.
		/// </summary>
		[ClipperCallingConvention()]
		public virtual void Clear(params __Usual[] a)
		{
			this.oHashTable = new HashTable();
			this.oHashTable.Setup(this.nInitialHashSize, 1u);
			this.aValues = new Vulcan.__Array(new __Usual[] {  });
			this.aKeys = new Vulcan.__Array(new __Usual[] {  });
			this.nSize = 0u;
		}

		public virtual bool ContainsKey(uint dwKey)
		{
			uint nCurPos = this.oHashTable.FindValue(dwKey);
			// A found position still counts as absent when both its value and its key are empty,
			// which is how a cleared slot looks.
			bool RetVal = nCurPos != 0u && !(Empty(this.aValues.__GetElement((int)nCurPos - 1)) && Empty(this.aKeys.__GetElement((int)nCurPos - 1)));
			return(RetVal);
		}

		public virtual bool ContainsValue(__Usual uValue)
		{
			bool RetVal = AScan((__Usual)this.aValues, (__Usual)(Codeblock)new ValueEqualsBlock(uValue)) != 0u;
			return(RetVal);
		}

		public virtual __Usual Get(uint dwKey)
		{
			__Usual RetVal = __Usual._NIL;
			uint nIndex = this.oHashTable.FindValue(dwKey);
			if (nIndex != 0u)
			{
				RetVal = this.aValues[(int)nIndex - 1];
			}
			return(RetVal);
		}

		public virtual __Array KeySet { get { return(this.aKeys); } }

		/// <summary>
		/// Both optional arguments default to 100 when they are NIL.
		/// </summary>
		[ClipperCallingConvention("nInitialHashSize","nExpandSize")]
		public HashMap(params __Usual[] a)
		{
			__Usual env_nInitialHashSize = a != null && (a.Length > 0) ? a[0] : __Usual._NIL;
			__Usual env_nExpandSize = a != null && (a.Length > 1) ? a[1] : __Usual._NIL;
			this.nInitialHashSize = 100u;
			this.nExpandSize = 100u;
			Default(ref env_nInitialHashSize, this.nInitialHashSize);
			Default(ref env_nExpandSize, this.nExpandSize);
			this.nInitialHashSize = (UInt32)env_nInitialHashSize;
			this.nExpandSize = (UInt32)env_nExpandSize;
			this.Clear();
		}

		[ClipperCallingConvention()]
		public virtual bool IsEmpty(params __Usual[] a)
		{
			bool RetVal = this.Size == 0u;
			return(RetVal);

		}

		/// <summary>
		/// The key is not looked up first, so putting an existing key adds another slot for it.
		/// </summary>
		public virtual void Put(uint dwKey, __Usual oValue)
		{
			// This local counts slots, cleared ones included, and hides the nSize field.
			uint nSize = this.aValues.ALen();
			uint nPos;
			// Once the slot count reaches the table's Size, live slots are copied into new arrays
			// and the table is rebuilt. For example, with the defaults, the 101st Put with 100
			// slots sets up a table for 200 and appends at position 101.
			if (nSize >= this.oHashTable.Size)
			{
				this.oHashTable = new HashTable();
				this.oHashTable.Setup(nSize + this.nExpandSize, 1u);
				__Array aValuesNew = new __Array(new __Usual[] {  });
				__Array aKeysNew = new __Array(new __Usual[] {  });
				uint nIndex = 0u;
				for (uint i = 1u; i <= nSize; i++)
				{
					if ((Empty(this.aValues.__GetElement((int)i - 1))) && (Empty(this.aKeys.__GetElement((int)i - 1))))
					{
						continue;
					}
					nIndex = nIndex + 1u;
					aValuesNew.AAdd(this.aValues[(int)i - 1]);
					aKeysNew.AAdd(this.aKeys[(int)i - 1]);
					this.oHashTable.AddKeyValuePair((uint)this.aKeys[(int)i - 1], nIndex);
				}
				this.aValues = aValuesNew;
				this.aKeys = aKeysNew;
				nPos=this.aValues.ALen() + 1u;
			}
			else
			{
				nPos=nSize + 1u;
			}
			this.nSize = this.nSize + 1u;
			this.oHashTable.AddKeyValuePair(dwKey, nPos);
			this.aValues.AAdd(oValue);
			this.aKeys.AAdd(dwKey);
		}

		public virtual void Remove(uint dwKey)
		{
			uint nCurPos = this.oHashTable.FindValue(dwKey);
			if (nCurPos == 0u || (Empty(this.aValues.__GetElement((int)nCurPos - 1)) && Empty(this.aKeys.__GetElement((int)nCurPos - 1))))
			{
				return;
			}
			// Remove only clears the slot; its space is freed by the next rebuild.
			this.aValues[(int)nCurPos - 1] = __Usual._NIL;
			this.aKeys[(int)nCurPos - 1] = __Usual._NIL;
			// The table is set up again from the remaining slots, with the same capacity, so the
			// removed key is no longer found and a key put again is found in its new slot.
			HashTable oNewHashTable = new HashTable();
			oNewHashTable.Setup(this.oHashTable.Size, 1u);
			for (uint i = 1u; i <= this.aKeys.ALen(); i++)
			{
				if ((Empty(this.aValues.__GetElement((int)i - 1))) && (Empty(this.aKeys.__GetElement((int)i - 1))))
				{
					continue;
				}
				oNewHashTable.AddKeyValuePair((uint)this.aKeys[(int)i - 1], i);
			}
			this.oHashTable = oNewHashTable;
			this.nSize = this.nSize - 1u;
		}

		public virtual uint Size { get { return(this.nSize); } }

		public virtual __Array Values { get { return(this.aValues); } }

		/// <summary>
		/// A one-argument codeblock for AScan that compares each element with the captured value
		/// using __Usual equality.
		/// </summary>
		private sealed class ValueEqualsBlock : Codeblock
		{
			private readonly __Usual uValue;

			internal ValueEqualsBlock(__Usual uValue) : base(1)
			{
				this.uValue = uValue;
			}

			public override __Usual Eval(params __Usual[] a)
			{
				__Usual elem = Codeblock._BlockArg(a, 0);
				return (__Usual)(elem == this.uValue);
			}
		}

	}
}
