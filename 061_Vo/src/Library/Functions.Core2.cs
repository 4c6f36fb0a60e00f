using System.Text;
using Vulcan;

namespace Library
{
	/// <summary>
	/// Library functions the VO code calls that Functions.cs does not hold (written from their callers).
	/// </summary>
	public static partial class Functions
	{
		/// <summary>
		/// Removes the element at the one-based position nPos and shrinks the array by one, so the
		/// later elements move down (ADel followed by ASize). A position outside the array changes nothing.
		/// </summary>
		public static __Array aRemove(__Array aArray, int nPos)
		{
			uint nLen = VulcanRTFuncs.Functions.ALen(aArray);
			if (nPos < 1 || nPos > nLen)
			{
				return aArray;
			}
			VulcanRTFuncs.Functions.ADel(aArray, (uint)nPos);
			VulcanRTFuncs.Functions.ASize(aArray, nLen - 1);
			return aArray;
		}

		/// <summary>
		/// Whether the tree view item named symItem has its check box checked: the counterpart of
		/// TreeView_SetItemChecked (the item is selected, then the state image of the selection is read;
		/// 2 is checked, 1 unchecked).
		/// </summary>
		public static unsafe bool TreeView_ItemChecked(Vulcan.VO.TreeView oTV, __Symbol symItem)
		{
			if (VulcanRTFuncs.Functions.IsSymbol((__Usual)symItem))
			{
				oTV.SelectItem(symItem);
			}
			void* hWnd = oTV.Handle();
			Vulcan.VO._winTV_ITEM item = default(Vulcan.VO._winTV_ITEM);
			item.mask = 8;
			item.hItem = (System.IntPtr)VulcanVOWin32APILibrary.Functions.TreeView_GetSelection(hWnd);
			item.stateMask = 61440;
			if (!VulcanVOWin32APILibrary.Functions.TreeView_GetItem(hWnd, &item))
			{
				return false;
			}
			return (item.state >> 12) == 2;
		}

		/// <summary>
		/// Writes a log line for an event a control handles: the event and the control, each as text,
		/// to the debug output (as the other logging functions of this library do).
		/// </summary>
		public static void ProcLog(params __Usual[] aArgs)
		{
			var sb = new StringBuilder("ProcLog:");
			if (aArgs != null)
			{
				foreach (var u in aArgs)
				{
					object o = u.ToObject();
					sb.Append(' ').Append(o == null ? "NIL" : (VulcanRTFuncs.Functions.IsObject(u) ? o.GetType().Name : VulcanRTFuncs.Functions.AsString(u)));
				}
			}
			DebugOutput(sb.ToString());
		}
	}
}
