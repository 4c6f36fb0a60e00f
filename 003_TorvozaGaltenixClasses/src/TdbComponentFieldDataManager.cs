/*
 * Loads a TDB component's values through the tdb_component_data function and wraps each row in a
 * TdbComponentFieldData. Get turns away items that are not TDB components. Elements are marked
 * only for components that are not unique.
 */
using Vulcan;
using Vulcan.VO;
using Library;
using Domain.DynGui;
using Domain.Services.DynGUI;
using Vo.Library;

namespace Torvoza.Galtenix.Classes
{
    public class TdbComponentFieldDataManager : FieldDataManager
    {
        public TdbComponentFieldDataManager(Project oProject)
            : base(oProject)
        {
        }

        public override DynamicFieldData Create(SQLQuery oQuery)
        {
            return _Append(new TdbComponentFieldData(oQuery, this.oProject, this.oItem));
        }

        public override DynamicFieldData Create(FieldCache oFieldCache)
        {
            return _Append(new TdbComponentFieldData(oFieldCache, this.oProject, this.oItem));
        }

        public override Vulcan.__Array Get(string cFlagNo)
        {
            Vulcan.__Array aFieldData = null;
            // An item of the wrong type is logged and answered with an empty array, so callers get
            // no rows instead of a cast failure.
            if (!VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(this.oItem), "TDBCOMPONENT"))
            {
                global::Library.Functions.DebugOutput("Error - item is not component!!", Vulcan.__Usual.op_Implicit((object)this.oItem));
                return new Vulcan.__Array();
            }
            aFieldData = this._Get(cFlagNo, "SELECT * FROM tdb_component_data(?) ORDER BY flag_no, group_no, group_element_no, field_no ",
                new Vulcan.__Array(((DBRecord)this.oItem).ID));
            return aFieldData;
        }

        public override bool MarkElements
        {
            get
            {
                // For example, a component with IsUnique false gives true.
                return !((TdbComponent)this.oItem).IsUnique;
            }
        }
    }
}
