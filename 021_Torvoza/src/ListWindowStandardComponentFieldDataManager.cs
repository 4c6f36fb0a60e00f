using Torvoza.Galtenix.Classes;
using Vo.Library;
using static VulcanRTFuncs.Functions;
using Vo.ProjectLibrary;
public class ListWindowStandardComponentFieldDataManager : ListWindowFieldDataManager
{
	public ListWindowStandardComponentFieldDataManager(params Vulcan.__Usual[] args) : base(args)
	{
		// The id column of the rows Build keys them by, as Create reads it.
		cItemIdAttribute = "standard_component_id";
	}
	public override DynamicFieldData Create(SQLQuery oIn)
	{
		Torvoza.Galtenix.Classes.DynamicFieldData oFieldData;
		// Each row is tied to the standard component named by its standard_component_id column.
		oFieldData = new TdbStandardComponentFieldData(oIn, oProject, new TdbStandardComponent((int) oIn.FieldGetByName("standard_component_id"), oProject));
		return oFieldData;
	}
}
