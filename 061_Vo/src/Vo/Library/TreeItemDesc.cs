using System;
using System.Runtime.InteropServices;
using Vulcan;

namespace Vo.Library
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class TreeItemDesc
	{
		/// <summary>The kinds of tree entry the managers hand out: a level (GetLevelValue) and an item (GetItemValue); 3 is the project root.</summary>
		public const int Level = 1;
		public const int Item = 2;

		protected int nType;

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "nType" })]
		public TreeItemDesc(params __Usual[] a)
		{
			// With no argument nType stays 0, which Ok treats as neither an item nor a level.
			if (a != null && a.Length > 0)
			{
				this.nType = (int)a[0];
			}
			return;
		}

		public virtual int Type
		{
			get { return nType; }
		}
	}

	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class TreeItemFuncNoDesc : TreeItemDesc
	{
		protected string cFuncNo;

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "nType" })]
		public TreeItemFuncNoDesc(params __Usual[] a) : base(a)
		{
		}

		public virtual string FuncNo
		{
			get { return cFuncNo; }
			set { cFuncNo = value; }
		}
	}
}
