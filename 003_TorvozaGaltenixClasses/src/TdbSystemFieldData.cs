/*
 * Holds a TDB system's values, stored in tdb_data_system and keyed by system_id. The query
 * constructor ties it to the project's MidafenWindowCache.
 */
using Library;
using Vulcan;
using Vo.Library;
using Domain.DynGui;

namespace Torvoza.Galtenix.Classes
{
    public class TdbSystemFieldData : DynamicFieldData
    {
        public TdbSystemFieldData(SQLQuery oQuery, Project oProject, DBItem oItem)
            : base(oQuery, oProject, oItem, oProject.MidafenWindowCache)
        {
        }

        public TdbSystemFieldData(FieldCache oFC, Project oProject, DBItem oItem)
            : base(oFC, oProject, oItem)
        {
        }

        public override void InitializeSettings(DBItem oItem)
        {
            // Items that are not TDBSYSTEM leave the table and id settings unset.
            if (false == this._CheckItem(oItem, "TDBSYSTEM"))
                return;
            this.aIdParams = new Vulcan.__Array("system_id");
            this.aIdValues = new Vulcan.__Array(((DBItem)oItem).ID);
            this.cDataTable = "tdb_data_system";
        }
    }
}
