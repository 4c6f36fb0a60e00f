/*
 * Defines a read-only dynamic RFP attribute for rooms, whose values come from a per-project
 * function joined on room id.
 */
using Torvoza.Galtenix.Library;
using Infrastructure.ORM.Attribute;
using System;
using Infrastructure.Units;
using System.Collections.Generic;

namespace Torvoza.Galtenix.Classes
{
    public class RfpAttributeDefinition : DbDynamicAttributeDefinition
    {
        /// <summary>
        /// The alias joins the four numbers, so flag 1, group 2, element 3 and field 4 give
        /// dyn_rfp_1234.
        /// </summary>
        public RfpAttributeDefinition(string name, string fieldValueType, string flagNo, string groupNo, string groupElementNo, string fieldNo, string projectNo, UnitTypes unitType)
            : base(name, fieldValueType, flagNo, groupNo, groupElementNo, fieldNo,
                   string.Format("dyn_rfp_{0}{1}{2}{3}", flagNo, groupNo, groupElementNo, fieldNo),
                   null, 0, string.Empty, true, unitType)
        {
            // StringId equals that alias, so the :alias_flag_no style placeholders match the join
            // parameter keys that the base constructor set.
            FromPart = string.Format("get_all_rfp_data_in_project(:{0}_flag_no,:{0}_group_no,:{0}_group_element_no,:{0}_field_no,:project_id) AS {0} ON (room.id = {0}.room)", StringId);
            JoinParameters.Add("project_id", projectNo);
        }

        public override List<DbAttributeDefinition> GetKeyAttributeDefinitions()
        {
            throw new NotImplementedException("Must implement in order to support");
        }
    }
}
