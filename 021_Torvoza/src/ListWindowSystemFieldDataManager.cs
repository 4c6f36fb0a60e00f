using Torvoza.Galtenix.Classes;
using Vo.Library;
using static VulcanRTFuncs.Functions;
using Vo.ProjectLibrary;
public class ListWindowSystemFieldDataManager : ListWindowFieldDataManager
{
	public ListWindowSystemFieldDataManager(params Vulcan.__Usual[] args) : base(args)
	{
		// The id column of the rows Build keys them by, as Create reads it.
		cItemIdAttribute = "system_id";
	}
	public override DynamicFieldData Create(SQLQuery oIn)
	{
		Torvoza.Galtenix.Classes.DynamicFieldData oFieldData;
		// Each row is tied to a system built from its system_id column.
		oFieldData = new TdbSystemFieldData(oIn, oProject, new TdbSystem(oIn.FieldGetByName("system_id"), "", oProject));
		return oFieldData;
	}
}
