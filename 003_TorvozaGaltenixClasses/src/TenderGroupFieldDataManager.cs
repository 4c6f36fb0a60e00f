/*
 * Loads a tender group's values from tender_group_data joined with purchase_field, and wraps each
 * row in a TenderGroupFieldData. Elements are never marked.
 */
using Vulcan;
using Vulcan.VO;
using Domain.Services.DynGUI;
using Vo.Library;
using Domain.DynGui;

namespace Torvoza.Galtenix.Classes
{
    public class TenderGroupFieldDataManager : FieldDataManager
    {
        public override DynamicFieldData Create(SQLQuery oQuery)
        {
            return _Append(new TenderGroupFieldData(oQuery, this.oProject, this.oItem));
        }

        public override DynamicFieldData Create(FieldCache oFieldCache)
        {
            return _Append(new TenderGroupFieldData(oFieldCache, this.oProject, this.oItem));
        }

        public override Vulcan.__Array Get(string cFlagNo)
        {
            // The current item is cast to DBRecord for its ID with no emptiness check, unlike the
            // TDB managers.
            Vulcan.__Array aData = _Get(cFlagNo, "SELECT d.*, f.type FROM tender_group_data d NATURAL JOIN purchase_field f WHERE tender_group_id=? ORDER BY flag_no, group_no, group_element_no, field_no",
                new Vulcan.__Array(((DBRecord)this.oItem).ID));
            return aData;
        }

        public TenderGroupFieldDataManager(Project oProject)
            : base(oProject)
        {
        }

        public override bool MarkElements
        {
            get
            {
                return false;
            }
        }
    }
}
