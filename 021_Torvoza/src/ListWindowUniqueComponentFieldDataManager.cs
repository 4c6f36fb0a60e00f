using Torvoza.Galtenix.Classes;
using Vo.Library;
using static VulcanRTFuncs.Functions;
using Vo.ProjectLibrary;
public class ListWindowUniqueComponentFieldDataManager : ListWindowFieldDataManager
{
	public ListWindowUniqueComponentFieldDataManager(params Vulcan.__Usual[] args) : base(args)
	{
		// The id column of the rows Build keys them by, as Create reads it.
		cItemIdAttribute = "component_id";
	}
	public override DynamicFieldData Create(SQLQuery oIn)
	{
		Torvoza.Galtenix.Classes.DynamicFieldData oFieldData;
		// Each row is tied to the component named by its component_id column.
		oFieldData = new TdbComponentFieldData(oIn, oProject, new TdbComponent((int) oIn.FieldGetByName("component_id"), oProject));
		return oFieldData;
	}
}
