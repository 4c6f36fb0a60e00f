/*
 * Manages the RFP field data of a single room. LoadById sets a Room as the item, Get reads its
 * values through get_rfp2 joined with rfp_field, and Create wraps each row in an RFPFieldData.
 * Editing depends on the room's RFP type, its mark state and the user's room rights. Users
 * restricted to a set of RDS flags see other flags as read-only, and those flags are skipped on
 * save.
 */
using System;
using System.Linq;
using Vulcan;
using Vulcan.VO;
using Vo.Library;
using Torvoza.Galtenix.Library;
using Domain.DynGui;
using Domain.Services.DynGUI;

namespace Torvoza.Galtenix.Classes
{
    public class RFPFieldDataManager : FieldDataManager, IRoomRdsFieldDataManager
    {
        public override bool ReadOnly
        {
            get 
            {
                Room room = (Room)this.oItem;
                
                // For example, RoomRights 3 makes every room read-only whatever its type.
                // RoomRights 2 on an unmarked room of type 3 leaves it editable.
                if (room.RFPType == 2 ||
                    (int)oProject.User.RoomRights > 2 ||
                    room.IsMarked)
                    return true;
                else
                    return false;
            }
        }

        public override void LoadById(int nID)
        {
            base.Item = new Room(nID, this.oProject);
        }

        /// <summary>
        /// The derived values of the room (GetAllDerivedDataImpl) as the data sheet reads them.
        /// </summary>
        public new virtual IDerivedFieldData[] GetAllDerivedData()
        {
            // OfType drops entries that do not implement IDerivedFieldData, so the array can be
            // shorter than the Vulcan result.
            return GetAllDerivedDataVulcan().OfType<IDerivedFieldData>().ToArray();
        }

        public override DynamicFieldData Create(SQLQuery oQuery)
        {
            return this._Append(new RFPFieldData(oQuery, this.oProject, this.oItem));
        }

        public override DynamicFieldData Create(FieldCache oFieldCache)
        {
            return this._Append(new RFPFieldData(oFieldCache, this.oProject, this.oItem));
        }

        public override bool FlagIsReadOnly(string cFlagNo)
        {
            // The net result is ReadOnly, or true for a restricted user whose RdsFlags lacks this
            // flag. For example, that user gets true for the flag even on an editable room.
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

        public RFPFieldDataManager(Project oProject)
            : base(oProject)
        {
        }

        public override bool MarkElements
        {
            get
            {
                return ((Room)this.oItem).RFPType == 3;
            }
        }

        protected override bool SkipSavingFlag(string cFlagNo)
        {
            // This uses the same flag test as FlagIsReadOnly, so flags a restricted user cannot
            // edit are also not saved.
            if (oProject.User.IsRDSFlagRestricted && !oProject.User.RdsFlags.Contains(cFlagNo))
                return true;
            else
                return false;
        }
    }
}
