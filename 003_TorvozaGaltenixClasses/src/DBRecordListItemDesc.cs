namespace Torvoza.Galtenix.Classes
{
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class DBRecordListItemDesc : global::Vo.Library.AllListItemDesc
{
	protected DBRecord? oItem;

public virtual DBRecord? Item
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

	if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oItem)))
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
