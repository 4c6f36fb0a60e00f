/*
 * Maps one function program field to a row in function_program_data_function_structure that is
 * linked to a function structure entry. It builds its id, join and keys the same way as the
 * article specification fields, except that the owning row is keyed by level_id against
 * room_function_structure.id. The definition is always created as editable.
 */
using Infrastructure;
using Infrastructure.ORM.Attribute;
using Infrastructure.Units;
using Torvoza.Galtenix.ORM;
using System.Collections.Generic;

namespace Torvoza.Galtenix.Classes
{
    public class FunctionProgramAttributeDefinition : DbDynamicAttributeDefinition
    {
        public FunctionProgramAttributeDefinition(string name, string fieldValueType, string flagNo, string groupNo, string groupElementNo, string fieldNo, object dataEnum, object guiNum, UnitTypes unitType)
          : base(name, fieldValueType, flagNo, groupNo, groupElementNo, fieldNo, string.Format("dyn_fp_{0}{1}{2}{3}", flagNo, groupNo, groupElementNo, fieldNo), dataEnum, guiNum, "function_program_data_function_structure", false, unitType)
        {
            // The join alias and its parameter prefix are the StringId. The data row is matched to
            // the structure entry's id through level_id.
            this.FromPart = string.Format("function_program_data_function_structure {0} ON ({0}.flag_no=:{0}_flag_no AND {0}.group_no=:{0}_group_no AND {0}.group_element_no=:{0}_group_element_no AND {0}.field_no=:{0}_field_no AND {0}.level_id=room_function_structure.id)", (object)base.StringId);
        }
        /// <summary>
        /// The key is level_id, filled from the item's id attribute, together with the four fixed
        /// field numbers.
        /// </summary>
        public override List<DbAttributeDefinition> GetKeyAttributeDefinitions()
        {
            return new List<DbAttributeDefinition>()
            {
                new DbAttributeKeyDefinition("level_id", true, false, "id", new AttributeType(AttributeDataType.Number)),
                new DbAttributeStaticValueDefinition("flag_no", true, false, (object)FlagNo, new AttributeType(AttributeStorageType.Single, AttributeDataType.Number)),
                new DbAttributeStaticValueDefinition("group_no", true, false, (object)GroupNo, new AttributeType(AttributeStorageType.Single, AttributeDataType.Number)),
                new DbAttributeStaticValueDefinition("group_element_no", true, false, (object)GroupElementNo, new AttributeType(AttributeStorageType.Single, AttributeDataType.Number)),
                new DbAttributeStaticValueDefinition("field_no", true, false, (object)FieldNo, new AttributeType(AttributeStorageType.Single, AttributeDataType.Number))
            };
        }
    }
}
