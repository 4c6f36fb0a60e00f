/*
 * Supplies children for the concept tree. Only GetLevels does work: it fetches the children of the
 * current parent by its StrId, wraps each as an IFDLevelItem, appends it to the parent and returns
 * the parent's Children. The SQL-based Create, CreateChild and Query only log a message and return
 * null or "".
 */
using Vulcan;
using Torvoza.Galtenix.Ifd;
using Torvoza.Galtenix.Classes;
using static VulcanRTFuncs.Functions;


namespace ProjectLibrary
{
	public class IFDLevelItemFactory : LevelItemFactory
	{
	/// <summary>
	/// Set through ParentLevelItem by the tree window before building or expanding.
	/// </summary>
	protected IFDLevelItem oParentLevelItem;
	protected IFDWebServiceWrapper oIFDWrapper;



	public override LevelItem Create(SQLQuery oQuery, Project oProject)
	{
		Library.Functions.DebugOutput((__Usual) "ERROR - not implemeted tbn");
		return (null);
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { "oParent", "oProject", "nType" })]
    public override LevelItem CreateChild(params __Usual[] aArgs) {
		Library.Functions.DebugOutput((__Usual) "ERROR - not implemeted tbn");
		return (null);
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override __Array GetLevels(params __Usual[] aArgs)
	{
		// With no parent set, an empty array is returned and the wrapper is not called.
		if (Empty(__Usual.op_Implicit(oParentLevelItem)))
		{
			return new __Array(new __Usual[0]);
		}

		__Array aChildrenIFC = oIFDWrapper.GetChildrenConcepts(oParentLevelItem.StrId);
		int first = 1;
		int last = (int) ALen(aChildrenIFC);
		for (var i =  first; i <= last; ++i)
		{
			IfdConceptInRelationship oChildIFC = (IfdConceptInRelationship) __Usual.ToObject(aChildrenIFC.__GetElement(i - 1));
			IFDLevelItem oChild = new IFDLevelItem(oChildIFC, oProject);
			((LevelItem) oParentLevelItem).AppendChild(oChild);
		}
		// Returns the parent's own Children collection, which now includes the new items.
		return (((LevelItem) oParentLevelItem).Children);
	}

	public override IFDLevelItem ParentLevelItem 
	{ 
		// Write-only; the factory is read only inside GetLevels.
		set { oParentLevelItem = value; } 
	}
		
	public override string Query 
	{
		get
		{
			Library.Functions.DebugOutput((__Usual) "ERROR - not implemeted tbn");
			string cTables = "";
			return cTables;
		}
	}
}
}
