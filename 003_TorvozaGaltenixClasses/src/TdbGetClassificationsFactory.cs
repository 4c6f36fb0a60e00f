/*
 * Builds one SQL query that lists a project's component classifications and system classifications
 * together, with counts of all items and of items that have files, and turns each result row into
 * a classification folder. BuildQueryAndParams reads the contract, parent system classification
 * and file-folder limits from the group folder being expanded. It joins two SELECTs with UNION ALL
 * and fills aExtraParams in the exact order of the ? placeholders. Create names each folder,
 * choosing a component or system folder class from the type column, and passes it to PostCreate to
 * link it into the tree.
 */
using Vo.Library;
using VulcanRTFuncs;
using Array = Vulcan.__Array;

namespace Torvoza.Galtenix.Classes
{
	public class TdbGetClassificationsFactory : TdbGroupByFolderFactory
	{
		public TdbGetClassificationsFactory(Project oProject, Serial oSerial) : base(oProject, oSerial) { }

		#region Overridden methods
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public override void BuildQueryAndParams(params Vulcan.__Usual[] a)
		{
			string cLimitToContract = "";
			string cExtraSelect = "";
			string cExtraWhere = "";
			string cQuery = "";
			string cQuery1 = "";
			string cQuery2 = "";
			int nLimitToSysClass = 0;			
			int nLimitToFileFolder = 0;

			// The limits come from the group folder this factory builds children for, whose
			// getters fall back to ancestor folders. If no such folder is set, every limit stays
			// empty or 0 and no filter is added.
			if (!Functions.Empty(Vulcan.__Usual.op_Implicit(oCreateItemsForLI)))
			{
				cLimitToContract = oCreateItemsForLI.LimitToContract;
				nLimitToSysClass = oCreateItemsForLI.LimitToSystemClassification;
				nLimitToFileFolder = oCreateItemsForLI.LimitToFileFolder;
			}

			cExtraSelect = "SELECT cc.classification, cc.classification || ' - ' || cc.name as name, 'comp' as type, 0 as classification_id,  count(file_count.item_id) as counts_with_file, count(*) as counts FROM tdb_component_classification cc JOIN tdb_component comp USING (classification)JOIN tdb_system sys ON (comp.system = sys.id) ";
			cExtraWhere = @" WHERE sys.project_id = ? ";

			//Header
			aExtraParams = new Array();

			// aParams collects the WHERE values separately because, in the finished SQL, the two
			// placeholders of the file-count join come before the WHERE placeholders. It is
			// appended to aExtraParams only after that pair, so the values stay in placeholder
			// order.
			Array aParams = new Array();

			Functions.AAdd(aParams, oProject.Number);

			if (lLimitToOnlyDocumentedFolders)
			{
				// file_count is a LEFT JOIN, so this condition also drops components that have no
				// file-count row.
				cExtraWhere += " AND file_count.file_count > 0 ";
			}

			if (nLimitToSysClass > 0)
			{
				// LimitToSystemClassification holds a parent classification id, as produced by
				// TdbGetSystemClassificationFactory, so it is compared with sys_class.parent.
				cExtraSelect += @" JOIN tdb_system_classification sys_class ON (sys_class.id=sys.classification_id) ";
				cExtraWhere += @" AND sys_class.parent = ? ";
				Functions.AAdd(aParams, nLimitToSysClass);
			}

			cExtraSelect += @" LEFT JOIN tdb_component_file_count(?, ?) file_count ON (file_count.item_id = comp.id) ";
			Functions.AAdd(aExtraParams, oProject.Number);
			Functions.AAdd(aExtraParams, nLimitToFileFolder);

			if (!Functions.Empty(cLimitToContract))
			{
				// "ISNULL" is the value the contracts factory stores for rows without a contract
				// number. It selects rows whose contract_no is NULL instead of binding a value.
				if (cLimitToContract != "ISNULL")
				{
					cExtraWhere += " AND comp.contract_no = ? ";
					Functions.AAdd(aParams, cLimitToContract);
				}
				else
				{
					cExtraWhere += " AND comp.contract_no IS NULL ";
				}
			}

			cQuery1 = cExtraSelect + cExtraWhere + @"GROUP BY 1,2,3,4 ";

			// Example: with a parent classification and a contract limit set, aExtraParams now
			// reads project, folder, project, parent, contract, matching the five ? in cQuery1.
			global::Library.Functions.AAppend(aExtraParams, aParams);

			// This part has no alias on its label column, but UNION ALL takes column names from
			// the first query, so Create still reads it as "name". Here classification is the
			// system number and classification_id is the real id; component rows report 0 instead.
			cExtraSelect = "SELECT sys_class.system_number AS classification, sys_class.system_number || ' - ' || sys_class.name, 'sys' as type,  sys.classification_id as classification_id, count(file_count.item_id) as counts_with_file, count(*) as counts FROM tdb_system sys JOIN tdb_system_classification sys_class ON (sys_class.id = sys.classification_id) LEFT JOIN tdb_system_file_count(?, ?) file_count ON (file_count.item_id = sys.id) ";
			cExtraWhere = @" WHERE sys.project_id = ? ";

			// The system part binds its file-count pair, then the project for WHERE, straight into
			// aExtraParams, because its placeholders already appear in this order.
			Functions.AAdd(aExtraParams, oProject.Number);
			Functions.AAdd(aExtraParams, nLimitToFileFolder);

			Functions.AAdd(aExtraParams, oProject.Number);

			if (lLimitToOnlyDocumentedFolders)
			{
				cExtraWhere += " AND file_count.file_count > 0 ";
			}

			if (nLimitToSysClass > 0)
			{
				cExtraWhere += @" AND sys_class.parent = ? ";
				Functions.AAdd(aExtraParams, nLimitToSysClass);
			}

			if (!Functions.Empty(cLimitToContract))
			{
				if (cLimitToContract != "ISNULL")
				{
					cExtraWhere += " AND sys.contract_no = ? ";
					Functions.AAdd(aExtraParams, cLimitToContract);
				}
				else
				{
					cExtraWhere += " AND sys.contract_no IS NULL ";
				}
			}

			cQuery2 = cExtraSelect + cExtraWhere + @"GROUP BY 1,2,3,4 ";

			// ORDER BY 1, 2 sorts the merged rows by classification code, then label, so component
			// and system rows interleave.
			cQuery = cQuery1 + " UNION ALL " + cQuery2 + @" ORDER BY 1, 2 ";

			this.cQuery = cQuery;
		}
		#endregion

		#region public methods
		/// <summary>
		/// Returns null for an empty query; otherwise builds one folder for the current row.
		/// </summary>
		public override LevelItem Create(SQLQuery oQuery, Project oProject)
		{
			LevelItem oLevelItem;

			if (Functions.Empty(Vulcan.__Usual.op_Implicit(oQuery)))
			{
				oLevelItem = null;
			}
			else
			{
				int nNoComponents;
				int nNoComponentsWithFiles;
				string cName = "";

				nNoComponentsWithFiles = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("counts_with_file"));
				nNoComponents = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("counts"));

				if (lLimitToOnlyDocumentedFolders)
				{
					cName = (string)oQuery.FieldGetByName("name");
				}
				else
				{
					// Example: name "A - Pumps" with 3 of 7 components having files gives "A -
					// Pumps 3/7". The suffix is left out when only documented folders are listed.
					cName = (string)(oQuery.FieldGetByName("name") + " " + 
						Functions.AsString(nNoComponentsWithFiles) + "/" + Functions.AsString(nNoComponents));
				}

				TdbCompOrSysClassificationFolder oClassificationFolder;

				// The literal type column picks the folder class. Component folders keep the
				// classification code as a string, while system folders keep the numeric
				// classification_id that drives their file and suggestion queries.
				if (oQuery.FieldGetByName("type") == "comp")
				{
					oClassificationFolder = new TdbComponentClassificationFolder
												((int)oSerial.NextVal, cName, oProject);
					((TdbComponentClassificationFolder)oClassificationFolder).ClassificationId = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("classification"));
				}
				else
				{
					oClassificationFolder = new TdbSystemClassificationFolder
												((int)oSerial.NextVal, cName, oProject);
					((TdbSystemClassificationFolder)oClassificationFolder).ClassificationId = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("classification_id"));
				}

				oClassificationFolder.NoComponents = nNoComponents;
				oClassificationFolder.NoComponentsWithFiles = nNoComponentsWithFiles;
				// PostCreate sets the next-level factory and the parent being expanded.
				PostCreate(oClassificationFolder);

				oLevelItem = oClassificationFolder;
			}

			return oLevelItem;
		}
		#endregion
	}
}
