/*
 * Builds the list of contracts used by a project's components and systems and turns each into a
 * group folder that carries that contract as its filter. Components and systems are queried
 * separately and merged with UNION, optionally keeping only items with files and only systems
 * under a given parent classification. Rows without a contract get a localized "not set" label and
 * the 'ISNULL' marker, which the other factories and folders read as a NULL contract.
 */
using Vo.Library;
using VulcanRTFuncs;
using Array = Vulcan.__Array;

namespace Torvoza.Galtenix.Classes
{
	public class TdbGetContractsFactory : TdbGroupByFolderFactory
	{
		public TdbGetContractsFactory(Project oProject, Serial oSerial) : base(oProject, oSerial) { }

		#region Overridden methods
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public override void BuildQueryAndParams(params Vulcan.__Usual[] a)
		{
			string cLimitToClassification = "";
			string cExtraSelect = "";
			string cExtraWhere = "";
			int nLimitToSysClass = 0;
			int nLimitToFileFolder = 0;

			if (!Functions.Empty(Vulcan.__Usual.op_Implicit(oCreateItemsForLI)))
			{
				nLimitToSysClass = oCreateItemsForLI.LimitToSystemClassification;
				nLimitToFileFolder = oCreateItemsForLI.LimitToFileFolder;
			}

			//First do for Components
			cExtraSelect = "SELECT COALESCE(comp.contract_no || ' - ' || COALESCE(contract.name,''), ?) as name, COALESCE(comp.contract_no, 'ISNULL') as contract_no FROM tdb_component comp LEFT JOIN tdb_contract contract ON (contract.no = comp.contract_no) ";
			cExtraWhere = @" WHERE comp.project_id = ? ";

			// The array starts with the label to match that first placeholder. Each later AAdd
			// must follow the placeholder order in the SQL.
			aExtraParams = new Array(Languages.Language.GetLang("LANG_NOT_SET"));

			if (lLimitToOnlyDocumentedFolders)
			{
				// This is an inner join, so components without a file-count row are left out of
				// the contract list.
				cExtraSelect += @" JOIN tdb_component_file_count(?, ?) file_count ON (file_count.item_id = comp.id) ";
				Functions.AAdd(aExtraParams, oProject.Number);
				Functions.AAdd(aExtraParams, nLimitToFileFolder);
			}

			Functions.AAdd(aExtraParams, oProject.Number);

			if (nLimitToSysClass > 0)
			{
				cExtraSelect += " JOIN tdb_system sys ON (comp.system = sys.id)  JOIN tdb_system_classification sys_class ON (sys_class.id=sys.classification_id) ";
				cExtraWhere += @" AND sys_class.parent = ? ";
				Functions.AAdd(aExtraParams, nLimitToSysClass);
			}


			// UNION rather than UNION ALL removes a contract that appears for both components and
			// systems with the same label and number, leaving one folder for it.
			cQuery = cExtraSelect + cExtraWhere + @" GROUP BY comp.contract_no, contract.name UNION ";

			//Now for Systems
			cExtraSelect = " SELECT COALESCE(sys.contract_no || ' - ' || COALESCE(contract.name,''), ?) as name, COALESCE(sys.contract_no, 'ISNULL') as contract_no FROM tdb_system sys LEFT JOIN tdb_contract contract ON (contract.no = sys.contract_no) ";
			cExtraWhere = @" WHERE sys.project_id = ? ";

			// The system part repeats the same placeholder sequence: label, the optional
			// file-count pair, project, then the optional parent classification.
			Functions.AAdd(aExtraParams, Languages.Language.GetLang("LANG_NOT_SET"));

			if (lLimitToOnlyDocumentedFolders)
			{
				cExtraSelect += @" JOIN tdb_system_file_count(?, ?) file_count ON (file_count.item_id = sys.id) ";
				Functions.AAdd(aExtraParams, oProject.Number);
				Functions.AAdd(aExtraParams, nLimitToFileFolder);
			}

			Functions.AAdd(aExtraParams, oProject.Number);

			if (nLimitToSysClass > 0)
			{
				cExtraSelect += @" JOIN tdb_system_classification sys_class ON (sys_class.id=sys.classification_id) ";
				cExtraWhere += @" AND sys_class.parent = ? ";
				Functions.AAdd(aExtraParams, nLimitToSysClass);
			}

			// ORDER BY applies to the whole union and sorts folders by contract number. The
			// 'ISNULL' row sorts as an ordinary string.
			cQuery = cQuery + cExtraSelect + cExtraWhere + @" GROUP BY sys.contract_no, contract.name ORDER BY contract_no ";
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

				// Each row becomes a plain group folder. Its contract limit is inherited by every
				// descendant through the LimitToContract getter.
				oMetaDataItem = new TdbGroupByFolder((int)oSerial.NextVal, oQuery.FieldGetByName("name"), oProject);
				((TdbGroupByFolder)oMetaDataItem).LimitToContract = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("contract_no"));	//Set to 'ISNULL' if contract_no is NULL - if this is the case, then we have to look for documents where the corresponding NULL-field is empty or NULL

				PostCreate(oMetaDataItem);

				oLevelItem = oMetaDataItem;
			}

			return oLevelItem;
		}
		#endregion
	}
}
