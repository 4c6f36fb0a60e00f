namespace Torvoza.Galtenix.Classes
{
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class RoomArticleOccurrenceListItemDesc : DBRecordListItemDesc
{
/// <summary>
/// Type 1 keeps only articles and type 2 only offered articles. Every other type keeps everything,
/// empty items included.
/// </summary>
public override bool IncludeItem(int nType)
{
	bool ReturnValue;

	if (nType == 1)
	{
		if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oItem), "ARTICLE"))
		{
			ReturnValue = true;
		}
		else
		{
			ReturnValue = false;
		}
	}
	else if (nType == 2)
	{
		if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oItem), "OFFEREDARTICLE"))
		{
			ReturnValue = true;
		}
		else
		{
			ReturnValue = false;
		}
	}
	else
	{
		ReturnValue = true;
	}
	return ReturnValue;
}
}
}
