/*
 * Offers a fixed list of IFC attributes (Name, GlobalId and Description) in the "Attributes"
 * category. It supports neither creating attributes nor handling missing ones.
 */
using System;
using System.Collections.Generic;
using Integration.Concepts;
using Integration.Concepts.AttributeDefinitions;

namespace Integration.IFC.Attributes
{
    public class IfcExternalAttributeManager : IExternalAttributeManager
    {
        public bool SupportsAttributeCreation
        {
            get { return false; }
        }

        public IEnumerable<IExternalAttributeDefinition> GetAllExternalAttributeDefinitions()
        {
            // A new list is built on each call, so changes one caller makes to it do not reach
            // another caller.
            var result = new List<IExternalAttributeDefinition>
            {
                new ExternalAttributeDefinitionCommon("Name", "Name", "Attributes"),

                new ExternalAttributeDefinitionCommon("GlobalId", "GlobalId", "Attributes"),
                new ExternalAttributeDefinitionCommon("Description", "Description", "Attributes"),
            };
            return result;
        }

        /// <summary>
        /// Any external attribute that cannot be found ends in a NotSupportedException.
        /// </summary>
        public void HandleNotFoundExternalAttribute(IAttributeConfigurationElement element)
        {
            throw new NotSupportedException();
        }
    }
}
