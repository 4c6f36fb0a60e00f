/*
 * Wraps a concept object as a level item. Label and Description join the concept's names and
 * definitions with ", ", and StrId reads the concept's Guid. All reads are late-bound by ivar
 * name. Load and Save do no work and return false.
 */
using Vulcan;
using Torvoza.Galtenix.Classes;
using static VulcanRTFuncs.Functions;

using System;

namespace ProjectLibrary
{
	public class IFDLevelItem : LevelItemDBItemWrapper
	{
	
	/// <summary>
	/// Stored as object; every property reads it through the ivar names FullNames, Definitions and
	/// Guid.
	/// </summary>
	protected object oCon;

	public override bool Load(SQLQuery oQuery)
	{
		bool success = false;
		return (success);
	}

	public override bool Save()
	{
		bool success = false;
		return success;
	}
	
	/// <summary>
	/// Returns the wrapped concept itself.
	/// </summary>
	public override object DBItem
	{
		get
		{
			object oItem;
			oItem = oCon;
			return oItem;
		}
	}
	
	public override string Label
	{
		get
		{
			string cLabels;
			uint i;
			uint iLast;
			string cLabel = "";
			cLabel  = "";

			// The label is empty when there is no concept or no names; names "Wall" and "Mur" give
			// "Wall, Mur".
			if (!Empty(__Usual.op_Implicit(oCon)) && IVarGet(__Usual.ToObject(IVarGet(oCon, "FullNames")), "Length") > (__Usual) 0)
			{
				Torvoza.Galtenix.Ifd.IfdName[] aNames = (Torvoza.Galtenix.Ifd.IfdName[]) __Usual.ToObject(IVarGet(oCon, "FullNames"));
				iLast = (uint) aNames.Length;
				for (i = 1; i <= iLast; ++i)
				{
					var TextString = aNames[i - 1];
					// A separator goes before every name after the first.
					if (i > 1)
					{
						cLabel += ", ";
					}
					cLabel  += TextString.name;
				}
			}
			cLabels = (string) cLabel;
			return cLabels;
		}
	}
		
	public override string Description 
	{
		get
		{
			string cDescriptions;
			uint iLast;
			uint i;
			string cDescription = "";
			cDescription  = "";
			
			// The same joining as Label, applied to each definition's description.
			if (!Empty(__Usual.op_Implicit(oCon)) && IVarGet(__Usual.ToObject(IVarGet(oCon, "Definitions")), "Length") > (__Usual) 0)
			{
				Torvoza.Galtenix.Ifd.IfdDescription[] Definitions = (Torvoza.Galtenix.Ifd.IfdDescription[]) __Usual.ToObject(IVarGet(oCon, "Definitions"));
				iLast = (uint) Definitions.Length;
				for (i = 1; i <= iLast; ++i)
				{
					var DefString = Definitions[i - 1];
					if (i > 1)
					{
						cDescription += ", ";
					}
					cDescription  += DefString.description;
				}
			}
			cDescriptions = (string) cDescription;
			return cDescriptions;
		}
	}
		
	public override string StrId 
	{
		get
		{
			// This Guid is the id the factory passes to GetChildrenConcepts.
			string cStrId = (string) IVarGet(oCon, "Guid");
			return cStrId;
		}
	}
		
	public override string ParentStrId
	{
		// Requires a parent item; it returns the parent's Guid-based id.
		get { return oParent.StrId; }
	}

}
}
