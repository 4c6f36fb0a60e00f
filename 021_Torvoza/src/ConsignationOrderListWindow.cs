/*
 * Picks the tree image per record: image 2 for records whose class is ADDITIONORDER, and image 1
 * for every other record.
 */
using System.Runtime.InteropServices;
using Vulcan;

using Torvoza.Galtenix.Classes;
using Vo.ProjectLibrary;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ConsignationOrderListWindow : LevelItemListWindow
{
	#region ITree

	public override int GetImageIndex(DBRecord oItem)
	{
		int n;
		if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit((object)oItem), "ADDITIONORDER"))
		{
			n = 2;
		}
		else
		{
			n = 1;
		}
		return n;
	}

	#endregion
}
