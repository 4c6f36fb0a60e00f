/*
 * Represents an element of the spatial structure that lives in the server model reached through
 * the project's EDM connection. The element can move spaces into itself and create children with
 * one session query each. Either call reports failure when the connection reports no success.
 * Subclasses supply ChildType. ChildType and CompositionType decide which entries ContextMenuAIDs
 * offers. CompositionType is not a constructor argument, so loaders must set it after construction
 * or the ELEMENT entry never appears.
 */
using System.Windows;
using Vo.Library;
using System.Runtime;
using System.Runtime.InteropServices;
using Vulcan;
using System.ComponentModel;
using soltaDex;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class IfcSpatialStructureElement : v
	{
		/// <summary>
		/// Set only by the constructor and exposed read-only through LongName.
		/// </summary>
		protected string cLongName = "";
		/// <summary>
		/// Stored upper-cased through the CompositionType setter; it is empty until that setter is
		/// called.
		/// </summary>
		protected string cCompositionType = "";

		public IfcSpatialStructureElement(int nID, string cGUID, int nParentID, string cName, string cDescription, string cLongName, Project oProject)
			: base(nID, cGUID, nParentID, cName, cDescription, oProject)
		{
			this.cLongName = cLongName;
		}

		public override string _GetSpacesWhereCondition
		{
			get
			{
				string cRet;
				// Selects spaces whose first Decomposes relation points at an instance whose id
				// equals this element's StrId. The leading space lets the condition be appended to
				// other query text.
				cRet = " xpfInstanceIdToInteger(Decomposes[1].RelatingObject) = " + StrId;
				return cRet;
			}
		}

		public override string ChildType
		{
			get
			{
				// An empty value here suppresses the "new child" context menu entry, so only
				// subclasses that override this get one.
				return "";
			}
		}

		public virtual string CompositionType
		{
			get
			{
				return this.cCompositionType;
			}
			set
			{
				// Upper-casing makes the "ELEMENT" comparison in ContextMenuAIDs independent of
				// the case the server returns; for example "element" is stored as "ELEMENT".
				this.cCompositionType = VulcanRTFuncs.Functions.Upper(value);
			}
		}

		/// <summary>
		/// Returns true only when the connection succeeds and the query answers with exactly one
		/// cell whose trimmed text is TRUE in any case. Every array entry must be an IfcSpace, or
		/// the cast throws. An empty array still sends an empty list.
		/// </summary>
		public virtual bool MoveSpaces(__Array aSpaces)
		{
			EDMIConnection c = oProject.EDM;
			soltaDex.edmiCOM.QueryResult result;
			uint i, nCount;
			__Array aSpaceIds = new __Array(new __Usual[0]);
			nCount = VulcanRTFuncs.Functions.ALen(aSpaces);
			// The Vulcan-style index runs from 1 to nCount and is shifted to the 0-based
			// __GetElement.
			for (i = 1; i <= nCount; i++)
			{
				IfcSpace oSpace = (IfcSpace)__Usual.ToObject(aSpaces.__GetElement((int)i - 1));
				VulcanRTFuncs.Functions.AAdd(aSpaceIds, (__Usual)oSpace.ID);
			}
			// The space ids go as a nested pair whose first item is the literal LIST; this
			// element's nID follows as the target.
			result = c.ExecuteQuerySimpleWithSession("galteNix", "MoveMultipleSpaceToSpatialStructure", new __Array(new __Usual[] { (__Usual)new __Array(new __Usual[] { (__Usual)"LIST", (__Usual)aSpaceIds }), (__Usual)nID }), true);
			if (!c.Success())
				return false;
			if (result.NumberOfRows == 1 && result.NumberOfColumns == 1)
				return VulcanRTFuncs.Functions.Upper(VulcanRTFuncs.Functions.AllTrim(result.CellText(0, 0))) == "TRUE";
			return false;
		}

		/// <summary>
		/// Creates a child on the server and builds the local object for it by name, so cType must
		/// match a class in the Torvoza.galteNix.Classes namespace with the seven-argument
		/// constructor. Returns null on failure or when no row comes back.
		/// </summary>
		public virtual IfcSpatialStructureElement CreateChild(string cType, string cName, string cDescription)
		{
			EDMIConnection c = oProject.EDM;
			soltaDex.edmiCOM.QueryResult result;
			int i;
			IfcSpatialStructureElement oChild;
			result = c.ExecuteQuerySimpleWithSession("galteNix", "CreateSpatialStructure", new __Array(new __Usual[] { (__Usual)nID, (__Usual)cType, (__Usual)cName, (__Usual)cDescription }), true);
			if (!c.Success())
				return null;
			// Only the first row is used; the loop returns on its first pass, and any further rows
			// are ignored.
			for (i = 0; i <= result.NumberOfRows - 1; i++)
			{
				// The new child's parent id is this element's nID rather than a value from the
				// result row.
				oChild = (IfcSpatialStructureElement)VulcanRTFuncs.Functions.CreateInstance(
					(__Usual)VulcanRTFuncs.Functions.String2Symbol("Torvoza.galteNix.Classes." + cType),
					(__Usual)result.RowInstanceId(i),
					(__Usual)result.CellTextByName(i, "GlobalId"),
					(__Usual)nID,
					(__Usual)result.CellTextByName(i, "Name"),
					(__Usual)result.CellTextByName(i, "Description"),
					(__Usual)result.CellTextByName(i, "LongName"),
					__Usual.op_Implicit((object)oProject));
				// Assigned through the setter, so the value is upper-cased.
				oChild.CompositionType = result.CellTextByName(i, "CompositionType");
				return oChild;
			}
			return null;
		}

		/// <summary>
		/// Builds a list of [command id, caption, enabled] triples and ends it with the bare number
		/// 1354. Each caption is a localized verb followed by the lower-cased type text.
		/// </summary>
		public override __Array ContextMenuAIDs
		{
			get
			{
				__Array aItems = new __Array(new __Usual[0]);
				if (!VulcanRTFuncs.Functions.Empty((__Usual)ChildType))
				{
					VulcanRTFuncs.Functions.AAdd(aItems, (__Usual)new __Array(new __Usual[] { (__Usual)1032, (__Usual)(Torvoza.Galtenix.Language.Language.GetLang("LANG_NEW") + " " + VulcanRTFuncs.Functions.Lower(ChildType)), (__Usual)true }));
				}
				// This exact-match test works only because the setter stores the value
				// upper-cased.
				if (this.CompositionType == "ELEMENT")
				{
					VulcanRTFuncs.Functions.AAdd(aItems, (__Usual)new __Array(new __Usual[] { (__Usual)1336, (__Usual)(Torvoza.Galtenix.Language.Language.GetLang("LANG_NEW") + " " + VulcanRTFuncs.Functions.Lower(this.TypeText)), (__Usual)true }));
				}
				VulcanRTFuncs.Functions.AAdd(aItems, (__Usual)new __Array(new __Usual[] { (__Usual)1317, (__Usual)(Torvoza.Galtenix.Language.Language.GetLang("LANG_EDIT") + " " + VulcanRTFuncs.Functions.Lower(this.TypeText)), (__Usual)true }));
				VulcanRTFuncs.Functions.AAdd(aItems, (__Usual)new __Array(new __Usual[] { (__Usual)1318, (__Usual)(Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE") + " " + VulcanRTFuncs.Functions.Lower(this.TypeText)), (__Usual)true }));
				VulcanRTFuncs.Functions.AAdd(aItems, (__Usual)1354);
				return aItems;
			}
		}

		public virtual string LongName
		{
			get
			{
				return this.cLongName;
			}
		}
	}
}
