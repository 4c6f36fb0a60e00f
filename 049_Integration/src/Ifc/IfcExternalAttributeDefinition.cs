/*
 * Describes an IFC external attribute by id, label and group; the single-name constructor reuses
 * the name as id and label and groups it under "ATTRIBUTES".
 */
using Integration.Concepts.Configurations;

namespace Integration.Ifc
{
    public class IfcExternalAttributeDefinition : ExternalAttributeDefinitionCommon
    {
        public IfcExternalAttributeDefinition(string attributeName) : this(attributeName, attributeName, "ATTRIBUTES")
        {
           
        }

        public IfcExternalAttributeDefinition(string stringId, string label, string groupLabel)
            : base(stringId, label, groupLabel)
        {
            
            
        }
    }
}
