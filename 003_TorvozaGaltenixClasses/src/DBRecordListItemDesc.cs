namespace Torvoza.Galtenix.Classes
{
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class DBRecordListItemDesc : global::Vo.Library.AllListItemDesc
{
	protected DBRecord? oItem;

public override DBRecord? Item
{
	get
	{
		return oItem;
	}
}

/// <summary>
/// Any item that is set is included, whatever the type; an empty item is excluded.
/// </summary>
public override bool IncludeItem(int nType)
{
	bool ReturnValue;

	if (VulcanRTFuncs.Functions.Empty(oItem))
	{
		ReturnValue = false;
	}
	else
	{
		ReturnValue = true;
	}
	return ReturnValue;
}
}
}
