/*
 * Holds one numeric value of a room and tracks its pending change with the lNew, lDeleted and
 * lHasChanged flags from DBRecord. Save in the base type uses those flags to choose an INSERT,
 * DELETE or UPDATE on room_measurement, or to do nothing. Each subclass takes its starting value
 * from a Room property or GetSqm and, on Save, only hands a changed value back to the room instead
 * of querying. Value is the single entry point for edits, and Editable locks all of them for
 * restricted users or marked rooms.
 */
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
        /// <summary>
        /// A measurement of a room: nId is its type (room_measurement_type.id), nValue the stored value;
        /// a zero value means no row is stored yet, so Save inserts one once a value is given.
        /// </summary>
        public Roommeasurement(int nId, string cName, __VOFloat nValue, Room oRoom) : base(nId, oRoom.Project)
        {
            this.cName = cName;
            this.nValue = nValue;
            this.oRoom = oRoom;
            // Zero marks a measurement with no stored row. A start value of 0 that is later set to
            // 3.5 makes Save insert, while a start value of 2.0 sends later edits to update or
            // delete.
            this.lNew = nValue == 0;
            this.lEditable = true;
        }


        protected Room oRoom;
        protected Vulcan.__VOFloat nValue;

        /// <summary>
        /// Reads nothing from the query and reports failure; values arrive through the constructor.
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

                // Room rights above 1 or a marked room lock the measurement whatever lEditable
                // says; otherwise the field, set true in the constructor, decides.
                if ((int)oProject.User.RoomRights > 1 || oRoom.IsMarked)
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

            // Branch order matters. A new measurement with no edits still at 0 reaches the final
            // else and costs no query. A new one set to 3 and then back to 0 takes the delete
            // branch, which matches no row.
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

            // Flags reset only on success. After a failed query they stay set and the next Save
            // repeats the statement; after an insert, lNew is false so later edits update.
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
                // Hands out the value through FloatFormat with two decimals; the setter and Save
                // work on the stored nValue.
                return Functions.FloatFormat(this.nValue, -1, 2);
            }
            set
            {
                // An equal value leaves lHasChanged untouched, so re-entering the same number
                // causes no save work.
                if (value != this.nValue)
                {
                    lHasChanged = true;
                    this.nValue = value;
                }
            }
        }
    }
    /// <summary>The room's programmed area, shown and edited in the measurement list; saved into the room.</summary>
    public class RoommeasurementProgrammedSqm : Roommeasurement
    {
        public RoommeasurementProgrammedSqm(string cName, Room oRoom) : base(0, cName, oRoom.ProgrammedSqm, oRoom)
        {
            // The value lives on the room, so it is not treated as a new row even when zero.
            lNew = false;
        }

        public override bool Save()
        {
            // Writes nothing to the database itself; it only passes the value to the room.
            if (lHasChanged)
            {
                oRoom.ProgrammedSqm = nValue;
                lHasChanged = false;
            }
            return true;
        }
    }

    /// <summary>One named sub-area of the room (room_sqm); saved through the room, which sums the programmed area.</summary>
    public class RoommeasurementSqm : Roommeasurement
    {
        /// <summary>
        /// cName serves both as the label and as the key for the room's sub-area.
        /// </summary>
        public RoommeasurementSqm(string cName, Room oRoom) : base(0, cName, oRoom.GetSqm(cName), oRoom)
        {
            lNew = false;
        }

        public override bool Save()
        {
            // An unchanged value skips SetSqm. A rejected value returns false with lHasChanged
            // still set, so the edit is kept for another Save.
            if (lHasChanged && !oRoom.SetSqm(cName, nValue))
            {
                return false;
            }
            lHasChanged = false;
            return true;
        }
    }

    /// <summary>The room's actual area; saved into the room.</summary>
    public class RoommeasurementActualSqm : Roommeasurement
    {
        /// <summary>
        /// The label is the language text plus a colon; the id 0 is unused because Save never
        /// queries.
        /// </summary>
        public RoommeasurementActualSqm(Room oRoom) : base(0, Languages.Language.GetLang("LANG_ACTUAL_SQM_LONG") + ":", oRoom.ActualSqm, oRoom)
        {
            lNew = false;
        }

        public override bool Save()
        {
            if (lHasChanged)
            {
                oRoom.ActualSqm = nValue;
                lHasChanged = false;
            }
            return true;
        }
    }

    /// <summary>The room's surface-treatment height; saved into the room.</summary>
    public class RoommeasurementHeight : Roommeasurement
    {
        public RoommeasurementHeight(Room oRoom) : base(0, Languages.Language.GetLang("LANG_TREATMENT_HEIGHT") + ":", oRoom.TreatmentHeight, oRoom)
        {
            lNew = false;
        }

        public override bool Save()
        {
            if (lHasChanged)
            {
                // Assigns into the room only; the flag is then cleared so a second Save does
                // nothing.
                oRoom.TreatmentHeight = nValue;
                lHasChanged = false;
            }
            return true;
        }
    }

    /// <summary>The room's surface-treatment circumference; saved into the room.</summary>
    public class RoommeasurementCircumference : Roommeasurement
    {
        public RoommeasurementCircumference(Room oRoom) : base(0, Languages.Language.GetLang("LANG_CIRCUMFERENCE") + ":", oRoom.TreatmentCircumference, oRoom)
        {
            lNew = false;
        }

        public override bool Save()
        {
            if (lHasChanged)
            {
                // Same pattern as the other room-backed measurements: a changed value is copied
                // into the room and Save always succeeds.
                oRoom.TreatmentCircumference = nValue;
                lHasChanged = false;
            }
            return true;
        }
    }
}
