#pragma warning disable 1591

using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Vulcan;
using Vulcan.VO;
/// <summary>
/// Holds the entries of one classification type, keyed by string. A key can appear only once,
/// because a Dictionary throws on a duplicate Add.
/// </summary>
public class ClassificationTypeInfo
{
	
	private int nTypeID;
	private System.Collections.Generic.Dictionary<string, int> oEntries;
	
	public ClassificationTypeInfo(int nTypeId)
	{
		this.nTypeID = nTypeId;
		this.oEntries = new System.Collections.Generic.Dictionary<string, int>();
	}
	
	/// <summary>
	/// The entries of every article classification type (the types the item import offers a
	/// CLASSIFICATIONCODE column for), keyed by type id; each type's entries map code to entry id.
	/// A code that stands twice in one type keeps its first entry. On a failed query the map is empty.
	/// </summary>
	public static System.Collections.Generic.Dictionary<int, ClassificationTypeInfo> LoadArticleTypes(Torvoza.Galtenix.Classes.Project oProject)
	{
		var oMap = new System.Collections.Generic.Dictionary<int, ClassificationTypeInfo>();
		var oQuery = new Vo.Library.SQLQuery(oProject.Connection, "SELECT ce.id, ce.code, ce.type_id FROM classification_entry ce JOIN classification_type ct ON (ct.id = ce.type_id) WHERE ct.is_type_classification = TRUE ORDER BY ce.type_id, ce.id", new __Array(), false);
		while (oQuery.Success && !oQuery.EOF)
		{
			int nTypeId = Library.Functions.FromDBToInt(oQuery.FieldGetByName("type_id"));
			string cCode = Library.Functions.FromDBToString(oQuery.FieldGetByName("code")).Trim();
			if (!oMap.ContainsKey(nTypeId))
				oMap.Add(nTypeId, new ClassificationTypeInfo(nTypeId));
			if (!oMap[nTypeId].Entries.ContainsKey(cCode))
				oMap[nTypeId].Entries.Add(cCode, Library.Functions.FromDBToInt(oQuery.FieldGetByName("id")));
			oQuery.Skip(1);
		}
		oQuery.Close();
		return oMap;
	}

	public virtual int TypeId
	{
		get
		{
			return this.nTypeID;
		}
	}
	
	public virtual System.Collections.Generic.Dictionary<string, int> Entries
	{
		get
		{
			return this.oEntries;
		}
	}
}
