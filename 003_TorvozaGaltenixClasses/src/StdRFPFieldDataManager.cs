/*
 * Manages the RFP field data of a standard room. LoadById sets a StandardRoom as the item, Get
 * reads its values through get_rfp2, and Create wraps each row in a StdRFPFieldData. Read-only
 * depends only on the user's room rights. RDS flag restrictions are added on top, both for display
 * and for saving.
 */
using System;
using System.Linq;
using Vulcan;
using Vulcan.VO;
using Vo.Library;
using Domain.DynGui;
using Domain.Services.DynGUI;

namespace Torvoza.Galtenix.Classes
{
    public class StdRFPFieldDataManager : FieldDataManager, IRoomTemplateRdsFieldDataManager
    {
        public StdRFPFieldDataManager(Project oProject)
            : base(oProject)
        {
        }

        public override bool MarkElements
        {
            get { return false; }
        }

        public override DynamicFieldData Create(SQLQuery oQuery)
        {
            return _Append(new StdRFPFieldData(oQuery, this.oProject, this.oItem));
        }

        public override DynamicFieldData Create(FieldCache oFieldCache)
        {
            return _Append(new StdRFPFieldData(oFieldCache, this.oProject, this.oItem));
        }

        public override bool FlagIsReadOnly(string cFlagNo)
        {
            // This yields ReadOnly, or true for a restricted user whose RdsFlags lacks the flag.
            if (oProject.User.IsRDSFlagRestricted && !this.ReadOnly && !oProject.User.RdsFlags.Contains(cFlagNo))
                return true;
            else
                return this.ReadOnly;
        }

        public override Vulcan.__Array Get(string cFlagNo)
        {
            Vulcan.__Array aData = this._Get(cFlagNo, "SELECT t.*, f.type, f.read_only, t.table_name as tablename FROM get_rfp2(?) t JOIN rfp_field f USING (flag_no, group_no, group_element_no, field_no) ORDER BY flag_no, group_no, group_element_no, field_no",
                new Vulcan.__Array(((DBRecord)this.oItem).ID));
            return aData;
        }

        public override bool ReadOnly
        {
            get
            {
                // For example, RoomRights 2 allows editing, while 3 or more makes everything
                // read-only. Unlike for rooms, RFP type and mark state play no part.
                return (int)this.oProject.User.RoomRights >= 3;
            }
        }

        public override void LoadById(int nID)
        {
            base.Item = new StandardRoom(nID, this.oProject);
        }

        protected override bool SkipSavingFlag(string cFlagNo)
        {
            // This applies the same flag rule as FlagIsReadOnly but does not consider ReadOnly.
            if (oProject.User.IsRDSFlagRestricted && !oProject.User.RdsFlags.Contains(cFlagNo))
                return true;
            else
                return false;
        }
    }
}
