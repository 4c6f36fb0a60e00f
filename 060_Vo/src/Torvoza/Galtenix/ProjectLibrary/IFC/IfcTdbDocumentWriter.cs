/*
 * Exports the documents linked to the selected systems and components and then binds each document
 * to the objects it belongs to. Both methods build one parameterised SQL query: a system branch, a
 * component branch, or both, with each selected id bound to one `?`. System ids are appended to
 * the parameter array before component ids, which matches the order of the placeholders in the
 * query text. If both id lists are empty, no query is built or run and the method reports success.
 * Otherwise the query goes to `_UpdateModelUsingQueryFunction` with a target function name and a
 * label.
 */
using Vulcan;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ProjectLibrary.IFC.Helpers;
using Vulcan.VO;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.ProjectLibrary.IFC
{
	public class IfcTdbDocumentWriter : IfcTdbSupplementWriter
	{
		public IfcTdbDocumentWriter(Torvoza.Galtenix.Classes.Project oProject) : base(oProject)
		{
		}

		protected override string GetProgressDescription
		{
			get
			{
				return Language.Language.GetLang("LANG_EXPORTING_DOCUMENTS");
			}
		}
		/// <summary>
		/// Collects each relevant document once, with its id, name and description, plus a fixed
		/// usage and scope. The folder paths and file names mapped to it are gathered into arrays.
		/// </summary>
		protected override bool _IfcExportSupplementCore(__Usual aSystemIds, __Array aComponentIds)
		{
			string cQuery = "";
			string cLimitWhereClause = "";
			__Array aWhereParams = new __Array();
			bool lParamsAdded = false;

			cQuery = @"SELECT   
	doc.document_id,
	doc.name,
	doc.description,
	'Information Only' as usage,
	'Requirement' as scope,
	array_agg(tdb_file_folder_path(f.folder_id)) AS folders,
	array_agg(f.document_name) AS files
FROM tdb_folder_file_map f
RIGHT JOIN (
";
			// Add query for systems
			if (Functions.ALen((__Array)aSystemIds) > 0)
			{
				// With three system ids this yields "sys_docs.system_id=?  OR sys_docs.system_id=?
				// OR sys_docs.system_id=?", and the three ids are appended to aWhereParams in the
				// same order.
				cLimitWhereClause = "sys_docs.system_id=? " + Functions.Replicate(" OR sys_docs.system_id=?", Functions.ALen((__Array)aSystemIds) - 1);
				((__Array)aSystemIds).AEval((b) => aWhereParams.AAdd(b));

				cQuery += @"SELECT DISTINCT 
	d.fileid AS document_id,
	d.document_name as name,
	d.description as description
FROM tdb_file d
JOIN tdb_system_file_map sys_docs USING (fileid)
WHERE (" + cLimitWhereClause + ") ";
				lParamsAdded = true;
			}

			// Add query for components
			if (Functions.ALen(aComponentIds) > 0)
			{
				// UNION drops duplicate rows, so a document reached through both a system and a
				// component appears only once.
				cQuery += lParamsAdded ? "UNION " : "";

				cLimitWhereClause = "comp_docs.comp_id=? " + Functions.Replicate(" OR comp_docs.comp_id=?", Functions.ALen(aComponentIds) - 1);
				aComponentIds.AEval((b) => aWhereParams.AAdd(b));

				// Component documents come from the component's own file map and from the file map
				// of the standard component it is based on.
				cQuery += @"SELECT DISTINCT 
    d.fileid AS document_id,
    d.document_name as name,
    d.description as description
  FROM tdb_file d
  JOIN
    (SELECT fileid, component_id AS comp_id
        FROM tdb_component_file_map
    UNION
    SELECT fileid, comp.id AS comp_id
        FROM tdb_standard_component_file_map std_comp_map
        JOIN tdb_component comp ON (std_comp_map.component_id = comp.standard_component_id)
    ) AS comp_docs
  USING (fileid)
  WHERE (" + cLimitWhereClause + ") ";

				lParamsAdded = true;
			}

			// The RIGHT JOIN keeps every selected document even when no folder map row matches it;
			// the grouping then folds the folder rows into one row per document.
			cQuery += @") AS doc ON (doc.document_id = f.fileid)
GROUP BY doc.document_id, doc.name, doc.description;";


			if (lParamsAdded == true && _UpdateModelUsingQueryFunction(cQuery, aWhereParams, "galteNix.midafen_document", new __Array(), "UpdateOrCreateDocuments") == false)
			{
				return false;
			}

			return true;
		}

		protected override bool _IfcBindSupplementToMidafenObjects(__Usual aSystemIds, __Array aComponentIds)
		{
			string cQuery = "";
			string cLimitWhereClause = "";
			__Array aWhereParams = new __Array();
			bool lParamsAdded = false;

			// Bind systems
			if (Functions.ALen((__Array)aSystemIds) > 0)
			{
				cLimitWhereClause = "s.id=? " + Functions.Replicate(" OR s.id=?", Functions.ALen((__Array)aSystemIds) - 1);
				((__Array)aSystemIds).AEval((b) => aWhereParams.AAdd(b));

				// The LEFT JOINs keep systems that have no documents. For those systems the null
				// file id becomes an empty string inside the aggregated array.
				cQuery += @"SELECT 
    s.guid AS objectGuid, 
    array_agg(COALESCE(CAST(d.fileid AS text), text '')) as relatedObjectIds
FROM tdb_system s
LEFT JOIN tdb_system_file_map fm ON (s.id = fm.system_id)
LEFT JOIN tdb_file d USING (fileid)
WHERE (" + cLimitWhereClause + ") " +
				"GROUP BY s.guid ";
				lParamsAdded = true;
			}

			// Bind components (including standard components)
			if (Functions.ALen(aComponentIds) > 0)
			{
				// UNION ALL keeps the system rows and the component instance rows side by side
				// without removing duplicates.
				cQuery += lParamsAdded ? "UNION ALL " : "";

				cLimitWhereClause = "comp_docs.comp_id=? " + Functions.Replicate(" OR comp_docs.comp_id=?", Functions.ALen(aComponentIds) - 1);
				aComponentIds.AEval((b) => aWhereParams.AAdd(b));

				// Produces one row per imported component instance, listing the documents of its
				// component and of that component's standard component.
				cQuery += @"SELECT 
    inst.instance_guid AS objectGuid, 
    array_agg(COALESCE(CAST(comp_docs.fileid AS text), text '')) as relatedObjectIds
FROM tdb_component_import_instances inst
JOIN 
    (SELECT 
         c.id AS comp_id,
        fileid
    FROM tdb_component c
    LEFT JOIN tdb_component_file_map cd ON (c.id = cd.component_id)
    UNION
    SELECT 
         c.id AS comp_id,
        fileid
    FROM tdb_standard_component_file_map scd 
     JOIN tdb_component c ON (scd.component_id = c.standard_component_id)
     ) AS comp_docs 
 ON (inst.component = comp_docs.comp_id)
WHERE (" + cLimitWhereClause + ")" +
				"GROUP BY inst.instance_guid ";
				lParamsAdded = true;
			}

			if (lParamsAdded == true && _UpdateModelUsingQueryFunction(cQuery, aWhereParams, "galteNix.objects_relationships", new __Array("IfcDocumentInformation", "IfcRelAssociatesDocument", "DocumentId", "RelatingDocument", "MIDAFEN objects (systems/components) the document is related to", true), "BindRelatedObjects") == false)
			{
				return false;
			}

			return true;
		}
	}
}
