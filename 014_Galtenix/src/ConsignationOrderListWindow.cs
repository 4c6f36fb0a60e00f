using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Vo.ProjectLibrary;

[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public class ConsignationOrderListWindow : LevelItemListWindow
{
	// Methods
	public override int GetImageIndex(DBRecord oItem)
	{
            int nReturn;

            // Addition orders get image 2 and every other item gets image 1. This keeps the two
            // visually distinct in the list.
            if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "ADDITIONORDER"))
            {
                nReturn = 2;
            }
            else
            {
                nReturn= 1;
            }
            return nReturn;
	}

} // End of class ConsignationOrderListWindow
