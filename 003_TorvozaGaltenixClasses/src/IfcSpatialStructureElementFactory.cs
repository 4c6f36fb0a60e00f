/*
 * Loads spatial structure elements from the project's EDM query interface and links them into a
 * parent/child tree. GetProjects turns every IFCPROJECT instance into an IfcProject. Build does
 * the same for any named type by creating the class with that name through reflection, then
 * attaches each new item to the item whose StrID equals its ParentStrId. Parents are searched
 * among the new items and the supplied aParents. A lower level can therefore be linked only after
 * the level above it has been built and passed in.
 */
using Vo.Library;
using Vulcan;
using soltaDex;
using Torvoza.Galtenix.Classes;
using Library;
using System.Runtime.InteropServices;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class IfcSpatialStructureElementFactory
	{
		protected Project oProject;

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject" })]
		public IfcSpatialStructureElementFactory(params __Usual[] aArgs)
		{
			__Usual uProject = default(__Usual);
			if (aArgs != null && aArgs.Length > 0)
				uProject = aArgs[0];
			// Only the first argument is read, and it must hold a Project for the casts and EDM
			// calls that follow.
			this.oProject = (Project)__Usual.ToObject(uProject);
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public virtual __Array GetProjects(params __Usual[] aArgs)
		{
			__Array oRet;
			EDMIConnection oSQL;
			soltaDex.edmiCOM.QueryResult oQuery;
			IfcProject oSite;
			int i;

			oSQL = oProject.EDM;
			// Returns null without querying when the connection has no Query object.
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oProject.EDM.Query)))
			{
				oRet = null;
			}
			else
			{
				// The alias "->parent" on the first decomposition's relating object lets the
				// column be read back by the name "parent".
				oQuery = oProject.EDM.Query.SelectInstances("IFCPROJECT", "GlobalId, Decomposes[1].RelatingObject->parent, Name, LongName, Description", "", 0, 0, "", "", "", 0);
				// Failure and zero rows both give null, not an empty array, so callers must test
				// for null.
				if (!oSQL.Success() || oQuery.NumberOfRows == 0)
				{
					oRet = null;
				}
				else
				{
					oRet = new __Array(new __Usual[0]);
					for (i = 0; i <= oQuery.NumberOfRows - 1; i++)
					{
						oSite = new IfcProject(oQuery.RowInstanceId(i),
										oQuery.CellTextByName(i, "GlobalId"),
										(int)VulcanRTFuncs.Functions.Val(oQuery.CellTextByName(i, "parent")),
										oQuery.CellTextByName(i, "Name"),
										oQuery.CellTextByName(i, "Description"),
										oQuery.CellTextByName(i, "LongName"),
										oProject);
						VulcanRTFuncs.Functions.AAdd(oRet, __Usual.op_Implicit((object)oSite));
					}
				}
			}
			return oRet;
		}

		/// <summary>
		/// Returns null on failure or when no rows come back. cObject must name both an EDM entity
		/// and a class in Torvoza.Galtenix.Classes that has the seven-argument constructor and can
		/// be cast to IfcSpatialStructureElement and LevelItem.
		/// </summary>
		public virtual __Array Build(string cObject, __Array aParents)
		{
			__Array oRet;
			EDMIConnection oSQL;
			soltaDex.edmiCOM.QueryResult oQuery;
			int i;
			IfcSpatialStructureElement oLI;
			oSQL = oProject.EDM;
			oQuery = oProject.EDM.Query.SelectInstances(cObject, "GlobalId, Decomposes[1].RelatingObject->parent, Name, LongName, Description, CompositionType", "", 0, 0, "", "", "", 0);
			if (!oSQL.Success() || oQuery.NumberOfRows == 0)
			{
				oRet = null;
			}
			else
			{
				oRet = new __Array(new __Usual[0]);
				for (i = 0; i <= oQuery.NumberOfRows - 1; i++)
				{
					oLI = (IfcSpatialStructureElement)VulcanRTFuncs.Functions.CreateInstance(
						(__Usual)VulcanRTFuncs.Functions.String2Symbol("Torvoza.Galtenix.Classes." + cObject),
						(__Usual)oQuery.RowInstanceId(i),
						(__Usual)oQuery.CellTextByName(i, "GlobalId"),
						VulcanRTFuncs.Functions.Val(oQuery.CellTextByName(i, "parent")),
						(__Usual)oQuery.CellTextByName(i, "Name"),
						(__Usual)oQuery.CellTextByName(i, "Description"),
						(__Usual)oQuery.CellTextByName(i, "LongName"),
						__Usual.op_Implicit((object)oProject));
					// Set after construction because the constructor has no parameter for it.
					oLI.CompositionType = oQuery.CellTextByName(i, "CompositionType");
					VulcanRTFuncs.Functions.AAdd(oRet, __Usual.op_Implicit((object)oLI));
				}
				__Array oSorted;
				// Merging the new items with aParents lets an item find its parent either among
				// items of the same type or among those of the level above.
				oSorted = global::Library.Functions.ArrayMerge(oRet, aParents);

				for (i = 1; i <= VulcanRTFuncs.Functions.ALen(oRet); i++)
				{
					oLI = (IfcSpatialStructureElement)__Usual.ToObject(oRet.__GetElement(i - 1));
					// AScan returns the 1-based position of the first match, or 0 when none
					// matches, hence the -1 below.
					uint nParent = VulcanRTFuncs.Functions.AScan((__Usual)oSorted, (__Usual)(Codeblock)new ParentStrIdMatch(oLI));

					if (nParent > 0)
					{
						LevelItem oParent = (LevelItem)__Usual.ToObject(oSorted.__GetElement((int)nParent - 1));
						oParent.AppendChild((LevelItem)oLI);
					}
					else if (!VulcanRTFuncs.Functions.Empty((__Usual)oSorted))
					{
						// An unmatched item stays in the returned array but unattached; only a
						// debug line is written.
						global::Library.Functions.DebugOutput((__Usual)"parent not found for ", (__Usual)cObject, (__Usual)oLI.StrId, (__Usual)oLI.ParentStrId, (__Usual)oLI.Name);
					}
				}
			}
			return oRet;
		}

		/// <summary>
		/// A one-argument code block for AScan that compares each candidate's StrID instance
		/// variable with the captured child's ParentStrId.
		/// </summary>
		private sealed class ParentStrIdMatch : Codeblock
		{
			private readonly IfcSpatialStructureElement oChild;

			internal ParentStrIdMatch(IfcSpatialStructureElement oChild) : base(1)
			{
				this.oChild = oChild;
			}

			public override __Usual Eval(params __Usual[] aArgs)
			{
				__Usual oCurrentValue = _BlockArg(aArgs, 0);
				return (__Usual)(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oCurrentValue), "StrID") == (__Usual)oChild.ParentStrId);
			}
		}
	}
}
