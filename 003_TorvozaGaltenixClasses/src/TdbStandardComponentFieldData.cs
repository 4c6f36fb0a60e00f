/*
 * Holds a TDB standard component's values, stored in tdb_data_standard_component and keyed by
 * standard_component_id. The query constructor ties it to the project's MidafenWindowCache.
 */
using Library;
using Vulcan;
using Vo.Library;
using Domain.DynGui;

namespace Torvoza.Galtenix.Classes
{
    public class TdbStandardComponentFieldData : DynamicFieldData
    {
        public TdbStandardComponentFieldData(SQLQuery oQuery, Project oProject, DBItem oItem)
            : base(oQuery, oProject, oItem, oProject.MidafenWindowCache)
        {
        }

        public TdbStandardComponentFieldData(FieldCache oFC, Project oProject, DBItem oItem)
            : base(oFC, oProject, oItem)
        {
        }

        public override void InitializeSettings(DBItem oItem)
        {
            // Items that are not TDBSTANDARDCOMPONENT leave the settings unset.
            if (false == this._CheckItem(oItem, "TDBSTANDARDCOMPONENT"))
                return;
            this.aIdParams = new Vulcan.__Array("standard_component_id");
            this.aIdValues = new Vulcan.__Array(((DBItem)oItem).ID);
            this.cDataTable = "tdb_data_standard_component";
        }
    }
}
