/*
 * Holds a TDB component's values, stored in tdb_data_component and keyed by component_id. A
 * component counts as derived when it is standard. Revert is overridden with an empty body.
 */
using Library;
using Vulcan;
using Vo.Library;
using Domain.DynGui;

namespace Torvoza.Galtenix.Classes
{
    public class TdbComponentFieldData : DynamicDerivedFieldData
    {
        public TdbComponentFieldData(SQLQuery oQuery, Project oProject, DBItem oItem)
            : base(oQuery, oProject, oItem, oProject.MidafenWindowCache)
        {
        }

        public TdbComponentFieldData(FieldCache oFC, Project oProject, DBItem oItem)
            : base(oFC, oProject, oItem)
        {
        }

        public override void InitializeSettings(DBItem oItem)
        {
            // For items that are not TDBCOMPONENT, no table, ids or derived flag are set.
            if (false == this._CheckItem(oItem, "TDBCOMPONENT"))
                return;

            TdbComponent oC = (TdbComponent)oItem;
            this.aIdParams = new Vulcan.__Array("component_id");
            this.aIdValues = new Vulcan.__Array(((DBItem)oItem).ID);
            this.cDataTable = "tdb_data_component";
            this.lIsDerived = oC.IsStandard;
        }

        public override void Revert()
        {
        }
    }
}
