/*
 * Holds one equipment-check row as public fields: a severity with its text, quantities from
 * Galtenix and from the BIM model, and the room and article with their numbers and names. Load and
 * Save both return false without touching the database.
 */
using Vo.Library;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.ProjectLibrary.IFC
{
    public class IfcEquipmentCheckResult : DBRecord
    {
        public int severity;
        public int galtenix_quantity;
        public int bim_quantity;
        public int room_id;
        public Article oArticle;
        public Room oRoom;
        public string room_func_no = "";
        public string room_name = "";
        public string article_func_no = "";
        public string article_name = "";
        public string severity_text = "";

        public IfcEquipmentCheckResult(int nId, Project oProject) : base(nId, oProject)
        {
        }

        public override bool Load(SQLQuery oQuery)
        {
            return false;
        }

        public override bool Save()
        {
            return false;
        }
    }
}
