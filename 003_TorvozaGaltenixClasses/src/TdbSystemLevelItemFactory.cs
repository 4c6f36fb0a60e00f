/*
 * Builds system tree items and their child components. Create hands each query row to the
 * project's TdbManager. Query selects the systems of one classification within a project, joined
 * with room, contract, supplier, manufacturer and document-count data. CreateChildComponent
 * creates and saves a component under a system, copying several of that system's attributes to it.
 */
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Library;
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class TdbSystemLevelItemFactory : LevelItemFactory
    {
        protected bool lFilter;

        public TdbSystemLevelItemFactory()
        {
        }

        public override LevelItem Create(Vo.Library.SQLQuery oQuery, Project oProject)
        {
            if (oQuery == null)
            {
                return null;
            }

            TdbManager oManager;
            LevelItem oRet;
            oManager = (TdbManager)oProject.TdbManager;
            // Creation is delegated to the project's TdbManager, so this factory returns whatever
            // CreateSystem builds from the row.
            oRet = oManager.CreateSystem(oQuery);
            return oRet;
        }

        /// <summary>
        /// Returns null when the parent or the classification is null, or when the save fails;
        /// otherwise it returns the saved component.
        /// </summary>
        public virtual TdbComponent CreateChildComponent(TdbSystem oParent, Project oProject, TdbComponentClassificationRecord oClassification, string cName)
        {
            if (oParent == null)
            {
                global::Library.Functions.DebugOutput(new __Usual[] { "ERROR: parent is empty - not creating component" });
                return null;
            }

            TdbComponent oComp;
            TdbSystem oParentSystem = oParent;

            // The message says the classification has the wrong type, but this branch only runs
            // when it is null.
            if (oClassification == null)
            {
                global::Library.Functions.DebugOutput(new __Usual[] { "ERROR - classification is not TdbComponentClassificationRecord", __Usual.op_Implicit(oClassification) });
                return null;
            }

            oComp = new TdbComponent(0, oProject);
            oComp.System = (TdbAbstractSystem)oParentSystem;
            oComp.ClassificationRec = oClassification;
            oComp.Name = cName;
            // Responsibility is copied from the parent system. The contract number is resolved
            // through the manager's GetContractNo, starting from the system's own contract number.
            oComp.Responsibility = oParentSystem.Responsibility;
            TdbManager oTdbManager = (TdbManager)oProject.TdbManager;
            oComp.ContractNo = oTdbManager.GetContractNo(oParentSystem.ContractNo);
            oComp.Editable = true;
            Room oRoom;
            // A room is attached only when the system has a non-empty RoomId. It is built from
            // that id without a query, and the system's function and architect numbers are copied
            // onto it.
            if (!VulcanRTFuncs.Functions.Empty((__Usual)oParentSystem.RoomId))
            {
                oRoom = new Room(oParentSystem.RoomId, oProject, (Vo.Library.SQLQuery)null, false);
                oRoom.RoomFunctionNumber = oParentSystem.RoomFuncNo;
                oRoom.ArcitectNumber = oParentSystem.RoomArchitectNumber;
                oComp.Room = oRoom;
            }
            // The component is returned only when Save succeeds, so a failed save yields null.
            if (oComp.Save())
            {
                return oComp;
            }
            return null;
        }

        public override string Query
        {
            get
            {
                string cReturn = "";

                // Document counts come from the tdb_system_file_map subquery joined by system id;
                // systems with no files get NULL from the LEFT JOIN.
                cReturn = "SELECT t.*, cl.system_number as classification_number, r.room_func_no, r.name AS room_name, r.description AS room_description, r.arcitect_no, r.user_room_no, can_user_edit_in_tdb_contract(t.contract_no, t.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text, m.name::text AS manufacturer_name, m.organization_no::text AS manufacturer_org_no, sup.name::text AS supplier_name, sup.organization_no::text AS supplier_org_no, file_count.file_count AS document_count ";
                cReturn = cReturn + " FROM tdb_system t JOIN tdb_system_classification cl ON (t.classification_id=cl.id) ";
                cReturn = cReturn + " LEFT JOIN room r ON (r.id=t.room_id)";
                cReturn = cReturn + " LEFT JOIN tdb_contract contr ON (contr.no = t.contract_no AND contr.project_id = t.project_id)";
                cReturn = cReturn + " LEFT JOIN supplier sup ON sup.supplier_id=t.supplier";
                cReturn = cReturn + " LEFT JOIN supplier m ON m.supplier_id=t.manufacturer";
                cReturn = cReturn + " LEFT JOIN (SELECT system_id as item_id, count(fileid) as file_count FROM tdb_system_file_map sys_file GROUP BY 1) AS file_count ON (file_count.item_id = t.id) ";
                // The placeholders bind in this order: project id, classification id, then the
                // system-number pattern when lFilter is set.
                cReturn = cReturn + " WHERE t.project_id=? ";
                cReturn = cReturn + " AND classification_id=? ";
                if (lFilter)
                {
                    cReturn = cReturn + " AND t.system_number ILIKE ?";
                }
                cReturn = cReturn + " ORDER BY t.classification_id, t.system_number";
                return cReturn;
            }
        }

        public virtual bool SystemFilter
        {
            set
            {
                lFilter = value;
            }
        }
    }
}
