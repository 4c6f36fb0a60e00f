/*
 * Base list entry for a database record: the constructor takes the record from the second
 * argument, and IncludeItem admits the entry for every type unless that record is empty.
 * Subclasses read oItem to narrow the test.
 */
namespace Torvoza.Galtenix.Classes
{
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class DBRecordListItemDesc : global::Vo.Library.AllListItemDesc
{
	protected DBRecord? oItem;

	/// <summary>
	/// VO's Init(cName, oItem): the list item's name, and the record it stands for.
	/// </summary>
	[Vulcan.Internal.ClipperCallingConvention(new string[] { "cName", "oItem" })]
	public DBRecordListItemDesc(params Vulcan.__Usual[] uArgs) : base(uArgs)
	{
		// With fewer than two arguments oItem stays null.
		oItem = uArgs != null && uArgs.Length > 1 ? (DBRecord)Vulcan.__Usual.ToObject(uArgs[1]) : null;
	}

public virtual DBRecord? Item
{
	get
	{
		return oItem;
	}
}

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
