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

		/// <summary>
		/// The extent of cText drawn in oFont (its face, point size and style; the VO default dialog
		/// font, Microsoft Sans Serif 8, for what the font leaves unset), as GDI+ measures it.
		/// </summary>
		public static Vulcan.VO.Dimension GetDisplayTextSize(string cText, Vulcan.VO.Font oFont)
		{
			string cFace = VulcanRTFuncs.Functions.IsString(oFont.FaceName) ? (string)oFont.FaceName : "Microsoft Sans Serif";
			float nPoints = VulcanRTFuncs.Functions.IsNumeric(oFont.PointSize) && (int)oFont.PointSize > 0 ? (float)oFont.PointSize : 8f;
			var eStyle = (oFont.Bold ? System.Drawing.FontStyle.Bold : 0) | (oFont.Italic ? System.Drawing.FontStyle.Italic : 0)
				| (oFont.Underline ? System.Drawing.FontStyle.Underline : 0);
			using (var oGdiFont = new System.Drawing.Font(cFace, nPoints, eStyle))
			using (var oBitmap = new System.Drawing.Bitmap(1, 1))
			using (var oGraphics = System.Drawing.Graphics.FromImage(oBitmap))
			{
				System.Drawing.SizeF oSize = oGraphics.MeasureString(cText ?? "", oGdiFont);
				return new Vulcan.VO.Dimension((int)System.Math.Ceiling(oSize.Width), (int)System.Math.Ceiling(oSize.Height));
			}
		}

		/// <summary>
		/// A button image: the icon of resource number nId in the program's resource library (as
		/// VOIcons.GetIcon loads one by name), nSize pixels square.
		/// </summary>
		public static Vulcan.VO.Icon GetIcon(uint nId, int nSize)
		{
			var oResource = new Vulcan.VO.ResourceID((__Usual)(int)nId, (__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module));
			return new Vulcan.VO.Icon(new __Usual((object)oResource), __Usual._NIL, (__Usual)nSize, (__Usual)nSize);
		}
	}
}
