/*
 * Loads a TDB system's values from tdb_data_system joined with tdb_field, and wraps each row in a
 * TdbSystemFieldData. Elements are never marked.
 */
using Vulcan;
using Vulcan.VO;
using Library;
using Domain.DynGui;
using Domain.Services.DynGUI;
using Vo.Library;

namespace Torvoza.Galtenix.Classes
{
    public class TdbSystemFieldDataManager : FieldDataManager
    {
        public TdbSystemFieldDataManager(Project oProject)
            : base(oProject)
        {
        }

        public override DynamicFieldData Create(SQLQuery oQuery)
        {
            return _Append(new TdbSystemFieldData(oQuery, this.oProject, this.oItem));
        }

        public override DynamicFieldData Create(FieldCache oFieldCache)
        {
            return _Append(new TdbSystemFieldData(oFieldCache, this.oProject, this.oItem));
        }

        public override Vulcan.__Array Get(string cFlagNo)
        {
            // With no item, the method returns null before the ID cast is reached.
            if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)this.oItem)))
                return null;
            // Rows are ordered by flag, group, element and field number.
            return this._Get(cFlagNo, "SELECT d.*, f.type FROM tdb_data_system d NATURAL JOIN tdb_field f WHERE system_id=? ORDER BY flag_no, group_no, group_element_no, field_no",
                new Vulcan.__Array(((DBRecord)this.oItem).ID));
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
