using System;
using System.Runtime.InteropServices;

using Vulcan;
using VulcanRTFuncs;
using Vo.Library;

using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Classes
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class Roommeasurement : DBRecord
    {
        protected Room oRoom;
        protected Vulcan.__VOFloat nValue;

        /// <summary>
        /// This override never reads the query and always reports failure.
        /// </summary>
        public override Boolean Load(SQLQuery oQuery)
        {
            Boolean lSuccess=false;
            return lSuccess;
        }

        public override Boolean Editable
        {
            get
            {
                Boolean lEditable;

                // Rights above 1 or a marked room always block editing; otherwise the record's own
                // editable flag decides.
                if (oProject.User.RoomRights > 1 || oRoom.IsMarked)
                    lEditable = false;
                else
                    lEditable = this.lEditable;

                return lEditable;
            }
        }

        public override Boolean Save()
        {
            Boolean lSuccess;
            SQLQuery oQuery;

            // A zero value counts as no measurement, so a new record holding zero is never
            // inserted and falls through to the later branches.
            if (lNew && nValue != 0)
            {
                oQuery = new SQLQuery(oProject.Connection,
                    "INSERT INTO room_measurement (room_id, type, value) VALUES (?,?,?)",
                    new __Array(new __Usual[] {
                        ((DBRecord)oRoom).ID,
                        nID,
                        nValue
                    }),
                    false
                );
            }
            else if (lDeleted || (lHasChanged && nValue == 0))
            {
                oQuery = new SQLQuery(oProject.Connection,
                    "DELETE FROM room_measurement WHERE room_id=? AND type=?",
                    new __Array(new __Usual[] {
                        ((DBRecord)oRoom).ID,
                        nID
                    }),
                    false
                );
            }
            else if (lHasChanged)
            {
                oQuery = new SQLQuery(oProject.Connection,
                    "UPDATE room_measurement SET value=? WHERE room_id=? AND type=?",
                    new __Array(new __Usual[] {
                        nValue,
                        ((DBRecord)oRoom).ID,
                        nID
                    }),
                    false
                );
            }
            else
                return true;

            // The state flags are cleared only on success, so a failed query leaves the record
            // pending and a later Save retries the same operation.
            if (((CSQLQuery)oQuery).Success)
            {
                lHasChanged = false;
                lDeleted = false;
                lNew = false;
                lSuccess = true;
            }
            else
                lSuccess = false;

            return lSuccess;
        }

        public virtual Vulcan.__VOFloat Value
        {
            get
            {
                // The stored value is returned formatted to 2 decimals, for example 12.3456 reads
                // as 12.35, while Save writes the unformatted value.
                Vulcan.__VOFloat n = Functions.FloatFormat(this.nValue, -1, 2);
                return n;
            }
            set
            {
                // Assigning the current value again leaves the record unchanged, so no update is
                // issued.
                if (value != this.nValue)
                {
                    lHasChanged = true;
                    this.nValue = value;
                }
            }
        }
    }
}
