using System;
using System.Linq;
using Vulcan;
using VulcanRTFuncs;
using Library;

using Usual = Vulcan.__Usual;
using Array = Vulcan.__Array;
using static VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.Classes
{
    public class TdbComponentClassificationFolder : TdbCompOrSysClassificationFolder
    {
        public TdbComponentClassificationFolder(int nId, string cName, Project oProject) : base(nId, cName, oProject)
        {
        }


         protected string cClassificationId;
        public virtual string ClassificationId
        {
            get
            {
                return cClassificationId;
            }
            set
            {
                cClassificationId = value;
            }
        }

        public override Array GetFiles(params Usual[] args)
        {
            return new GetTdbFilesForMetaDataManager(__Usual.op_Implicit(this), __Usual.op_Implicit(oProject)) {FileTypesToGet="componentFiles", CompClassification=cClassificationId,
                SystemClassification = LimitToSystemClassification, FolderId = LimitToFileFolder, ContractNo = LimitToContract}.GetFiles();
        }

        /// <summary>
        /// Lists the components of this classification that the user may edit, with their room,
        /// supplier, manufacturer, contract, standard-component fields and document count.
        /// </summary>
        public override Array GetSuggestionForTdbItems(params Usual[] args)
        {



            Array aTdbItems;

            string cQuery = "";
            string cContract = "";
            string cQueryTemp = "";
            string cQueryConditions= "";
            int nLimitedToDBSysClassification = 0;
            Array aParams;


            // The document count adds the component's own files to the files of its standard
            // component; the full outer join keeps components that have only one kind, and
            // COALESCE turns the missing side into 0.
            cQueryTemp = " SELECT c.*, cl.name AS classification_name, " + 
                               " sys.location, sup.name AS supplier_name, sup.organization_no AS supplier_org_no, " +
                                " m.name AS manufacturer_name, m.organization_no AS manufacturer_org_no, " +
                               " r.room_func_no, r.arcitect_no, r.user_room_no, r.name AS room_name, r.description AS room_description, " + 
                               "can_user_edit_in_tdb_contract(c.contract_no, c.project_id) AS editable, " +
                                "contr.no || ' - ' || contr.name as contract_text, " +
			// Begin Progress standardcomponents-fields
                               "std.name AS std_name, " +
                               "std_man.name::text AS std_manufacturer_name, " +
                               "std_man.organization_no::text AS std_manufacturer_org_no, " +
                               "std_sup.name::text AS std_supplier_name, " +
                               "std_sup.organization_no::text AS std_supplier_org_no, " +
                               "std.product_name AS std_product_name, " +
                               "std.alternative_no AS std_alternative_no, " +
                    "file_count.file_count AS document_count " +
			// End Progress standardcomponents-fields
                             " FROM tdb_component c JOIN tdb_system sys ON (c.system = sys.id) " + 
                               " LEFT JOIN room r ON (r.id=c.room_id) " +
                               "LEFT JOIN supplier sup ON sup.supplier_id=c.supplier " + 
                               "LEFT JOIN supplier m ON m.supplier_id=c.manufacturer " +  
                                "LEFT JOIN tdb_contract contr ON (contr.no = c.contract_no AND contr.project_id = c.project_id) " +
			// Begin Progress standardcomponents-file joins
                               "LEFT JOIN tdb_standard_component std " +
                               " ON std.id=c.standard_component_id " +
                               "LEFT JOIN supplier std_sup" +
                               " ON std_sup.supplier_id=std.supplier " +
                               "LEFT JOIN supplier std_man " +
                               " ON std_man.supplier_id=std.manufacturer " +
                    "LEFT JOIN (" +
"SELECT component_id as item_id, COALESCE(unique_files.files, 0) + COALESCE(std_files.files, 0) " +
"AS file_count " +
"FROM " +
"(SELECT m.component_id AS component_id, " +
"count(fileid)     " +
"AS files " +
"FROM tdb_component_file_map m " +
"GROUP BY 1) AS unique_files  " +
"FULL OUTER JOIN " +
"(SELECT std_comp.id AS component_id, " +
"count(fileid)     " +
"AS files " +
"FROM tdb_component std_comp " +
"JOIN tdb_standard_component_file_map m " +
"ON(m.component_id = std_comp.standard_component_id) GROUP BY 1) as std_files " +
"using (component_id) " +
") " +
"AS file_count " +
    "ON (file_count.item_id = c.id), " +
                               // Eng Progress standardcomponents-file joins
                               "tdb_component_classification cl ";



            // Only rows the user may edit in their contract are returned; the parameter order is
            // project number, then classification id, then the optional filters below.
            cQueryConditions = " WHERE (cl.classification=c.classification) " +  " AND c.project_id = ? AND c.classification = ? AND can_user_edit_in_tdb_contract(c.contract_no, c.project_id) IS TRUE ";

            aParams = new Array(oProject.Number, cClassificationId);
 
                                        
                                        
            cContract = LimitToContract;
            nLimitedToDBSysClassification = LimitToSystemClassification;

            // A system classification filter adds the table and matches its parent, and its value
            // is appended to aParams in the same order as its placeholder.
            if (nLimitedToDBSysClassification > 0)
            {
                cQueryTemp = cQueryTemp + ", tdb_system_classification sys_class ";

                cQueryConditions = cQueryConditions + " AND c.system = sys.id AND sys_class.id=sys.classification_id AND sys_class.parent = ? ";

                AAdd(aParams, nLimitedToDBSysClassification);


            }

            
            if (!Empty(cContract))
            {
                // The text "ISNULL" selects components without a contract instead of being bound
                // as a contract number; an empty value applies no contract filter.
                if (cContract != "ISNULL")
                {

                    cQueryConditions = cQueryConditions + " AND c.contract_no = ? ";
                    AAdd(aParams, cContract);
                }
                else
                {
                    cQueryConditions = cQueryConditions + " AND c.contract_no IS NULL ";
                }
            }

            
            aTdbItems = new Array();
            
            cQuery = cQueryTemp + cQueryConditions + " ORDER BY c.component_number ";

            Vo.Library.SQLQuery currentSQLQuery = new Vo.Library.SQLQuery(oProject.Connection, cQuery, aParams, false);






            // On a failed query an empty list is returned, so callers cannot tell an error from no
            // matches.
            if (currentSQLQuery.Success == false)
            {
                currentSQLQuery.Close();
                return new Array();
            }

            while (!currentSQLQuery.EOF)
            {


                LevelItem loadedLevelItem =  new TdbComponent((int) currentSQLQuery.FieldGetByName("id"), oProject);


                // If one row fails to load, an error box is shown and only the components read so
                // far are returned, without closing the query.
                if ((loadedLevelItem.Load(currentSQLQuery) == false))
                {
                    new Vulcan.VO.ErrorBox(Usual._NIL, "ERROR: Unable to load component. ").Show();
                    return aTdbItems;

                }

                AAdd(aTdbItems, __Usual.op_Implicit(loadedLevelItem));


                currentSQLQuery.Skip(1);
            }


            currentSQLQuery.Close();



            return aTdbItems;

        }


    }
}
