/*
 * Configuration element for dynamic GUI fields. After the base class records the Galtenix
 * definition, it also stores four dynamic GUI ids (flag, group, group element and field) as string
 * attributes in the conf relation. The ids come straight from a DbDynamicAttributeDefinition, or
 * from the field definition of an attribute whose IsDynGui reports true. Any other attribute gets
 * no ids.
 */
using System;
using Domain.DynGui;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;
using Integration.Concepts.Import;
using Infrastructure.Syntax;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Addins.Classes
{
    public class AttributeConfigurationDynElement : AttributeConfigurationElement
    {
        public override void SetGaltenixAttributeDefinition(
            IAttributeDefinition attributeDefinition, string label,
            Func<IAttributeDefinition, Maybe<IImportAttribute>> getImportAttribute, string galtenixKeyId)
        {
            // Runs first, so the base id and label values are stored even when no dynamic ids can
            // be found.
            base.SetGaltenixAttributeDefinition(attributeDefinition, label, getImportAttribute, galtenixKeyId);
            // This is a direct cast, so a definition that is not an AttributeDefinition throws
            // InvalidCastException here.
            var attr = (AttributeDefinition)attributeDefinition;
            var dynDef = attr as DbDynamicAttributeDefinition;
            if (dynDef != null) 
            {
                SetDynGuiIds(dynDef.FlagNo, dynDef.GroupNo, dynDef.GroupElementNo, dynDef.FieldNo);
            } else 
            {
                if (attr.IsDynGui()) 
                {
                    var def = (FieldCache)attr.GetDynGuiFieldDefinition();
                    SetDynGuiIds(def.FlagNo, def.GroupNo, def.GroupElementNo, def.FieldNo);
                } 
                else 
                {
                    // Outside debug builds, an attribute without dynamic ids is accepted silently
                    // with only the base values stored; debug builds throw instead.
                    if (Utils.DebugBuild()) 
                    {
                        throw new ArgumentException(
                            "Trying to set a dyn gui field config element but not able to extract dyn gui ids!");
                    }
                }
            }
        }

        /// <summary>
        /// Each call builds a fresh definition for the flag_no, group_no, group_element_no or
        /// field_no column and creates its attribute on this item before assigning the value.
        /// </summary>
        private void SetDynGuiIds(string flagNo, string groupNo, string groupElementNo, string fieldNo) 
        {
            new DbValueAttributeDefinition("FlagNo", "conf", "flag_no", false, false, new AttributeType(AttributeDataType.String))
                .CreateAttribute(this).Value = flagNo;
            new DbValueAttributeDefinition("GroupNo", "conf", "group_no", false, false, new AttributeType(AttributeDataType.String))
                .CreateAttribute(this).Value = groupNo;
            new DbValueAttributeDefinition("GroupElementNo", "conf", "group_element_no", false, false, new AttributeType(AttributeDataType.String))
                .CreateAttribute(this).Value = groupElementNo;
            new DbValueAttributeDefinition("FieldNo", "conf", "field_no", false, false, new AttributeType(AttributeDataType.String))
                .CreateAttribute(this).Value = fieldNo; 
        }
    }
}
