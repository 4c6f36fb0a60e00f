/*
 * Loads a TDB standard component's values from tdb_data_standard_component joined with tdb_field,
 * and wraps each row in a TdbStandardComponentFieldData. Elements are never marked.
 */
using Vo.Library;
using Library;
using Domain.DynGui;
using Domain.Services.DynGUI;

namespace Torvoza.Galtenix.Classes
{
    public class TdbStandardComponentFieldDataManager : FieldDataManager
    {
        public TdbStandardComponentFieldDataManager(Project oProject)
            : base(oProject)
        {
        }

        public override DynamicFieldData Create(SQLQuery oQuery)
        {
            return _Append(new TdbStandardComponentFieldData(oQuery, this.oProject, this.oItem));
        }

        public override DynamicFieldData Create(FieldCache oFieldCache)
        {
            return _Append(new TdbStandardComponentFieldData(oFieldCache, this.oProject, this.oItem));
        }

        public override Vulcan.__Array Get(string cFlagNo)
        {
            // An empty item yields null rather than the empty array the component manager returns,
            // so callers have to handle null.
            if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)this.oItem)))
                return null;
            return this._Get(cFlagNo, "SELECT d.*, f.type FROM tdb_data_standard_component d NATURAL JOIN tdb_field f WHERE standard_component_id=? ORDER BY flag_no, group_no, group_element_no, field_no",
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
