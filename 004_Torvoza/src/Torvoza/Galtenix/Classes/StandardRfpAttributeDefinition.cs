/*
 * Defines a dynamic room attribute whose values come from the get_all_rfp_std_data function,
 * joined to rooms and selected by flag, group, group element and field numbers.
 */
using Infrastructure;
using Infrastructure.Units;
using System;
using System.Collections.Generic;

namespace Torvoza.Galtenix.Classes
{
    public class StandardRfpAttributeDefinition : DbDynamicAttributeDefinition
    {
        #region ctor
        public StandardRfpAttributeDefinition(string name, string fieldValueType, string flagNo, string groupNo, string groupElementNo, string fieldNo, UnitTypes unitType)
            : base(name, fieldValueType, flagNo, groupNo, groupElementNo, fieldNo, string.Format("dyn_rfp_{0}{1}{2}{3}", flagNo, groupNo, groupElementNo, fieldNo), null, (object)0, string.Empty, true, unitType)
        {
            // Joins the function result by its room column to t.id, and the four parameters are
            // named from StringId, such as :dyn_rfp_1234_flag_no.
            FromPart = string.Format("get_all_rfp_std_data(:{0}_flag_no,:{0}_group_no,:{0}_group_element_no,:{0}_field_no) AS {0} ON (t.id = {0}.room)",
                StringId);
        }
        #endregion

        #region Methods
        public override List<Infrastructure.ORM.Attribute.DbAttributeDefinition> GetKeyAttributeDefinitions()
        {
            throw new NotImplementedException("Must implement in order to support");
        }
        #endregion
    }
}
