/*
 * Lists the parent system classifications under which the project has systems and turns each into
 * a group folder limited to that parent. When only documented folders are wanted, a parent is kept
 * only if one of its systems, their components or those components' standard components has mapped
 * files. An inherited contract limit matches either the component's or the system's contract, with
 * 'ISNULL' meaning no contract.
 */
using Vo.Library;
using VulcanRTFuncs;
using Array = Vulcan.__Array;

namespace Torvoza.Galtenix.Classes
{
	public class TdbGetSystemClassificationFactory : TdbGroupByFolderFactory
	{
		public TdbGetSystemClassificationFactory(Project oProject, Serial oSerial) : base(oProject, oSerial) { }

		#region Overridden methods
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public override void BuildQueryAndParams(params Vulcan.__Usual[] a)
		{
			string cLimitToContract = "";
			string cExtraSelect = "";
			string cExtraWhere = "";

			if (!Functions.Empty(Vulcan.__Usual.op_Implicit(oCreateItemsForLI)))
			{
				cLimitToContract = oCreateItemsForLI.LimitToContract;
			}

			// Rows are keyed by the parent of each system's classification, so sys_class_id holds
			// a parent id. The other factories compare it against sys_class.parent.
			cExtraSelect = "SELECT sys_class_parent.id as sys_class_id, sys_class_parent.system_number || ' - ' || sys_class_parent.name as name FROM tdb_system sys JOIN tdb_system_classification sys_class ON (sys_class.id=sys.classification_id) JOIN tdb_system_classification sys_class_parent ON (sys_class_parent.id = sys_class.parent) ";
			cExtraWhere = @"WHERE sys.project_id = ? ";

			aExtraParams = new Array(oProject.Number);


			// Records whether tdb_component is already joined as comp, so the contract filter
			// below does not add a second join with the same alias.
			bool lExtraSelectForRoomAdded = false;

			if (lLimitToOnlyDocumentedFolders)
			{
				lExtraSelectForRoomAdded = true;
				cExtraSelect += @" LEFT JOIN tdb_component comp ON (comp.system = sys.id) ";
				// A parent classification passes if any system, any component of those systems, or
				// the standard component behind such a component has a file mapping.
				cExtraWhere += " AND (  EXISTS (select * from tdb_system_file_map sys_map WHERE sys_map.system_id = sys.id) OR  EXISTS (select * from tdb_component_file_map comp_map WHERE comp_map.component_id = comp.id) OR  EXISTS (select * from tdb_standard_component_file_map std_map WHERE std_map.component_id = comp.standard_component_id)) ";
			}

			if (!Functions.Empty(cLimitToContract))
			{
				if (!lExtraSelectForRoomAdded)
				{
					cExtraSelect += @" LEFT JOIN tdb_component comp ON (comp.system = sys.id) ";
				}

				if (cLimitToContract != "ISNULL")
				{
					// The contract may sit on either the component or the system, so the same
					// value is bound twice, once for each placeholder.
					cExtraWhere += @" AND (comp.contract_no = ? OR sys.contract_no = ?) ";
					Functions.AAdd(aExtraParams, cLimitToContract);
					Functions.AAdd(aExtraParams, cLimitToContract);
				}
				else
				{
					cExtraWhere += " AND (comp.contract_no IS NULL OR sys.contract_no IS NULL) ";
				}
			}



			// The component join can yield many rows per parent classification. Grouping on id and
			// label collapses them to one folder each.
			cQuery = cExtraSelect + cExtraWhere + @" GROUP BY 1,2 ORDER BY name ";
		}

		public override LevelItem Create(SQLQuery oQuery, Project oProject)
		{
			LevelItem oLevelItem;

			if (Functions.Empty(Vulcan.__Usual.op_Implicit(oQuery)))
			{
				oLevelItem = null;
			}
			else
			{
				TdbGroupByFolder oMetaDataItem;

				oMetaDataItem = new TdbGroupByFolder((int)oSerial.NextVal, oQuery.FieldGetByName("name"), oProject);
				((TdbGroupByFolder)oMetaDataItem).LimitToSystemClassification = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("sys_class_id"));

				PostCreate(oMetaDataItem);

				oLevelItem = oMetaDataItem;
			}

			return oLevelItem;
		}
		#endregion
	}
}
