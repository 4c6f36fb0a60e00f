/*
 * Reads a room's RFP values as of a chosen date. SetSelectedDate stores the date, Get passes it
 * with the room ID to get_rfp2, and each row is wrapped in RFPFieldHistoryData. SetSelectedDate
 * must come before Get; until then the date is default(DateTime).
 */
using System;
using Vulcan;
using Vulcan.VO;
using Vo.Library;
using Torvoza.Galtenix.Library;
using Domain.DynGui;
using Domain.Services.DynGUI;

namespace Torvoza.Galtenix.Classes
{
    public class RFPFieldHistoryDataManager : FieldDataManager, IRoomRdsFieldHistoryDataManager
    {
        /// <summary>
        /// SetSelectedDate and Get share this field, so only the most recent date set is used.
        /// </summary>
        protected DateTime oHistoryDate;

        
        public override void LoadById(int nID)
        {
            base.Item = new Room(nID, this.oProject);
        }

        public override DynamicFieldData Create(SQLQuery oQuery)
        {
            return this._Append(new RFPFieldHistoryData(oQuery, this.oProject, this.oItem));
        }

        public override DynamicFieldData Create(FieldCache oFieldCache)
        {
            return this._Append(new RFPFieldHistoryData(oFieldCache, this.oProject, this.oItem));
        }

        public override Vulcan.__Array Get(string cFlagNo)
        {
            Vulcan.__Array aData = _Get(cFlagNo,
               "SELECT t.*, f.type, f.read_only, t.table_name as tablename FROM get_rfp2(?,?) t JOIN rfp_field f USING (flag_no, group_no, group_element_no, field_no) ORDER BY flag_no, group_no, group_element_no, field_no",
               new Vulcan.__Array(((DBRecord)oItem).ID, oHistoryDate));
            return aData;
        }

        public virtual void SetSelectedDate(DateTime cHistoryDate)
        {
            oHistoryDate = cHistoryDate;
        }

        public RFPFieldHistoryDataManager(Project oProject)
            : base(oProject)
        {
        }

        public override bool MarkElements
        {
            get
            {
                // Elements are always marked here, while the live room manager marks them only for
                // RFPType 3.
                return true;
            }
        }
    }
}
