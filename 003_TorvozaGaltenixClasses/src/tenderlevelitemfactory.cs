/*
 * Builds Tender level items from rows of the tender table: Query selects a project's tenders, and
 * Create maps one row's id, parent structure, name and tender number into a Tender.
 */
using Vulcan;
using Library;
using Domain;
using Vo.Library;

namespace Torvoza.Galtenix.Classes
{
	public class TenderLevelItemFactory : LevelItemFactory
	{
		public override LevelItem Create(SQLQuery oQuery, Project oProject)
		{

			// An empty query yields null rather than a Tender.
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oQuery)))
				return null;

			LevelItem oLevel = new Tender(oQuery.FieldGetByName("id"), global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name")), oQuery.FieldGetByName("parent"), oProject, global::Library.Functions.FromDBToString(oQuery.FieldGetByName("tender_no")));

			return oLevel;
		}

		public override string Query
		{
			get
			{
				string cQuery = "SELECT tender_id as id, tender_structure_id as parent, name, tender_no FROM tender WHERE project_id=? ORDER BY parent, tender_no, name";

				return cQuery;
			}
		}
	}
}
