/*
 * Provides field data for component rows. Create wraps a query row as TdbComponentFieldData for
 * the component in its component_id column. Get chooses where a value comes from. Unique
 * components read from the unique manager, and standard ones read from the standard manager by
 * StandardComponentId. Any other component uses its own unique value if there is one, and
 * otherwise the standard component's value. A non-component item gets an empty string and a debug
 * message.
 */
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vo.Library;
using Vo.ProjectLibrary;
using static VulcanRTFuncs.Functions;
using static VulcanRTFuncs.Functions;
public class ListWindowComponentFieldDataManager : ListWindowFieldDataManager
{
	public ListWindowComponentFieldDataManager(params Vulcan.__Usual[] args) : base(args)
	{
		// The unique and standard component managers that Get hands each component to.
		oUniqueManager = (ListWindowUniqueComponentFieldDataManager) __Usual.ToObject(args[1]);
		oStdManager = (ListWindowStandardComponentFieldDataManager) __Usual.ToObject(args[2]);
	}
	protected ListWindowUniqueComponentFieldDataManager oUniqueManager;
	protected ListWindowStandardComponentFieldDataManager oStdManager;
	public override DynamicFieldData Create(SQLQuery oIn)
	{
		Torvoza.Galtenix.Classes.DynamicFieldData oFieldData;
		oFieldData = new TdbComponentFieldData(oIn, oProject, new TdbComponent((int) oIn.FieldGetByName("component_id"), oProject));
		return oFieldData;
	}
	public override __Usual Get(string cFieldId, DBItem oForItem)
	{
		TdbComponent oComp;
		if (!IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oForItem), "TDBCOMPONENT"))
		{
			Library.Functions.DebugOutput("Error: Trying to get data for non component", Vulcan.__Usual.op_Implicit(oForItem));
			return "";
		}
		oComp = (TdbComponent) oForItem;
		// IsUnique is tested first, so a component flagged both unique and standard reads its
		// unique values.
		if (oComp.IsUnique)
		{
			return oUniqueManager.Get(cFieldId, oForItem);
		}
		else if (oComp.IsStandard)
		{
			return oStdManager.GetUsingId(cFieldId, oComp.StandardComponentId);
		}
		else if (oUniqueManager.HasValue(cFieldId, oForItem))
		{
			return oUniqueManager.Get(cFieldId, oForItem);
		}
		else
		{
			return oStdManager.GetUsingId(cFieldId, oComp.StandardComponentId);
		}
	}
}
