/*
 * A folder for one system classification that lists that classification's system files and
 * suggests systems that can be added under it. GetFiles delegates to
 * GetTdbFilesForMetaDataManager, combining the classification id with the file-folder and contract
 * limits inherited from ancestor group folders. GetSuggestionForTdbItems queries the project's
 * systems of this classification that the user may edit in their contract, optionally limited to
 * the inherited contract. It turns each row into a system object through the project's TdbManager.
 */
using Vo.Library;
using VulcanRTFuncs;
using Array = Vulcan.__Array;

namespace Torvoza.Galtenix.Classes
{
	public class TdbSystemClassificationFolder : TdbCompOrSysClassificationFolder
	{
		public TdbSystemClassificationFolder(int nId, string cName, Project oProject) : base(nId, cName, oProject)
		{
		}


		#region Private variables
		protected int nClassificationId;
		#endregion

		#region Overridden methods
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public override Array GetFiles(params Vulcan.__Usual[] a)
		{
			// Only system files are requested. The component classification is left empty, and the
			// folder and contract come from the inherited limits.
			Array aFiles = new GetTdbFilesForMetaDataManager(Vulcan.__Usual.op_Implicit(this), Vulcan.__Usual.op_Implicit(oProject)) 
			{
				FileTypesToGet = "systemFiles", 
				CompClassification = "", 
				SystemClassification = nClassificationId,
				FolderId = LimitToFileFolder,
				ContractNo = LimitToContract
			}.GetFiles();

			return aFiles;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Write-only; TdbGetClassificationsFactory.Create sets it from the classification_id
		/// column.
		/// </summary>
		public virtual int ClassificationId
		{
			set
			{
				nClassificationId = value;
			}
		}
		#endregion

		#region public methods
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public override Array GetSuggestionForTdbItems (params Vulcan.__Usual[] a)
		{
			string cLimitToContract = "";
			string cQuery = "";
			string cExtraSelect = "";
			string cExtraWhere = "";

			// document_count comes from a count of tdb_system_file_map rows per system. Systems
			// without mapped files get NULL through the LEFT JOIN.
			cExtraSelect = "SELECT t.*, cl.system_number as classification_number, r.room_func_no, r.name AS room_name, r.description AS room_description, r.arcitect_no, r.user_room_no, can_user_edit_in_tdb_contract(t.contract_no, t.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text, m.name::text AS manufacturer_name, m.organization_no::text AS manufacturer_org_no, sup.name::text AS supplier_name, sup.organization_no::text AS supplier_org_no, file_count.file_count AS document_count  FROM tdb_system t JOIN tdb_system_classification cl ON (t.classification_id=cl.id)  LEFT JOIN room r ON (r.id=t.room_id) LEFT JOIN tdb_contract contr ON (contr.no = t.contract_no AND contr.project_id = t.project_id) LEFT JOIN supplier sup ON sup.supplier_id=t.supplier LEFT JOIN supplier m ON m.supplier_id=t.manufacturer LEFT JOIN (SELECT system_id as item_id, count(fileid) as file_count FROM tdb_system_file_map sys_file GROUP BY 1) AS file_count ON (file_count.item_id = t.id) ";
			// Only systems the user can edit under their contract are suggested.
			cExtraWhere = " WHERE t.project_id=?  AND t.classification_id = ? AND can_user_edit_in_tdb_contract(t.contract_no, t.project_id) IS TRUE ";

			//Statement
			SQLQuery oQuery;
			Array aCreated;
			// Values follow placeholder order: project, classification id, then the contract if
			// one applies.
			Array aParams = new Array(oProject.Number, nClassificationId);

			cLimitToContract = LimitToContract;

			TdbManager oTdbManager;
			oTdbManager = (TdbManager)oProject.TdbManager;

			if (!Functions.Empty(cLimitToContract))
			{
				if (cLimitToContract != "ISNULL")
				{
					cExtraWhere += " AND t.contract_no = ? ";
					Functions.AAdd(aParams, cLimitToContract);
				}
				else
				{
					cExtraWhere += " AND t.contract_no IS NULL ";
				}

			}

			aCreated = new Array();

			cQuery = cExtraSelect + cExtraWhere + " ORDER BY t.system_number ";

			oQuery = new SQLQuery(oProject.Connection, cQuery, aParams, false);

			// On a failed query the cursor is closed and an empty array is returned, the same
			// result as finding no match.
			if (!oQuery.Success)
			{
				oQuery.Close();
				return new Array();
			}

			while (!oQuery.EOF)
			{
				// Each row becomes a system object built by TdbManager, and the cursor advances
				// until EOF.
				Functions.AAdd(aCreated, Vulcan.__Usual.op_Implicit(oTdbManager.CreateSystem(oQuery)));

				oQuery.Skip(1);
			}

			oQuery.Close();

			return aCreated;
		}
		#endregion
	}
}
