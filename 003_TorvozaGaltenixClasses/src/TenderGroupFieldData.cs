/*
 * Holds a tender group's values, stored in tender_group_data and keyed by tender_group_id. The
 * query constructor ties it to the project's TenderWindowCache.
 */
using Vulcan;
using Vulcan.VO;
using Vo.Library;
using Domain.DynGui;
using Library;

namespace Torvoza.Galtenix.Classes
{
    public class TenderGroupFieldData : DynamicFieldData
    {
        public TenderGroupFieldData(SQLQuery oQuery, Project oProject, DBItem oItem)
            : base(oQuery, oProject, oItem, oProject.TenderWindowCache)
        {
        }

        public TenderGroupFieldData(FieldCache oFC, Project oProject, DBItem oItem)
            : base(oFC, oProject, oItem)
        {
        }

        public override void InitializeSettings(DBItem oItem)
        {
            // Items that are not TENDERGROUP leave the settings unset.
            if (false == this._CheckItem(oItem, "TENDERGROUP"))
                return;
            this.aIdParams = new Vulcan.__Array("tender_group_id");
            this.aIdValues = new Vulcan.__Array(((DBItem)oItem).ID);
            this.cDataTable = "tender_group_data";
        }
    }
}
