/*
 * Base for IFC attribute managers that describe the values of IFC objects as external attribute
 * definitions. Each definition's group and label come from its key through
 * IfcConfigKey.KeyToLabel. Subclasses list their own definitions and reach the current store
 * through the GetObjectStore delegate. The protected helpers build built-in definitions, decide
 * read-only status, and merge property lists into definitions that carry example values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ifc.Base;
using Ifc.Base.IfcClasses;
using Integration.Concepts;
using Integration.Concepts.Configurations;

namespace Integration.Ifc
{
    public abstract class IfcExternalAttributeManager : IExternalAttributeManager
    {
        public abstract IEnumerable<IExternalAttributeDefinition> GetAllExternalAttributeDefinitions();

        protected IfcExternalAttributeManager(
            Func<IIfcObjectStore> getObjectStore)
        {
            this.GetObjectStore = getObjectStore;
        }

        public virtual bool SupportsAttributeCreation
        {
            get { return true; }
        }

        protected Func<IIfcObjectStore> GetObjectStore { get; }

        /// <summary>
        /// Lazily yields one definition per property of the object, in reader order, without
        /// merging duplicate names or adding example values.
        /// </summary>
        public IEnumerable<IExternalAttributeDefinition> GetAllExternalAttributeDefinitions(IfcObjectDefinition ifcObject)
        {
            var reader = ifcObject.GetAllProperties();
            foreach (var exProperty in reader)
            {
                string groupLabel;
                string label;
                IfcConfigKey.KeyToLabel(exProperty.Name, out groupLabel, out label);

                yield return new ExternalAttributeDefinitionCommon(exProperty.Name, label, groupLabel);
            }
        }

        /// <summary>
        /// Rebuilds a definition from the element's stored id when that id matches no known
        /// attribute, so the element still shows a label and group.
        /// </summary>
        public void HandleNotFoundExternalAttribute(IAttributeConfigurationElement element)
        {
            string groupLabel;
            string label;
            IfcConfigKey.KeyToLabel(element.ExternalAttributeId, out groupLabel, out label);

            element.ExternalAttributeDefinition = new IfcExternalAttributeDefinition(element.ExternalAttributeId, label, groupLabel);
        }

        /// <summary>
        /// Example: "Name" gives key "attributes.Name", group "Attributes" and label "Name".
        /// </summary>
        protected ExternalAttributeDefinitionCommon CreateBuiltInProperty(string propertyName)
        {
            string key = IfcConfigKey.ToKey(propertyName);
            string groupLabel;
            string label;
            IfcConfigKey.KeyToLabel(key, out groupLabel, out label);
            return new ExternalAttributeDefinitionCommon(key, label, groupLabel);
        }

        /// <summary>
        /// Exact, case-sensitive match on the two built-in keys; every other built-in or
        /// property-set key is writable.
        /// </summary>
        protected bool IsAttributeReadOnly(string key)
        {
            if (key == "attributes.Type" || key == "attributes.GlobalId")
            {
                return true;
            }

            // Is readonly if is a quantettiy value
            return IfcConfigKey.IsQuantitySetValueKey(key);
        }

        /// <summary>
        /// Merges properties by name. The first occurrence creates the definition and fixes its
        /// label and read-only flag, and every occurrence, including repeats and nulls, adds its
        /// value text to ExampleValues. For example, three walls with Width 200, 200 and 300 give
        /// one definition with three example values.
        /// </summary>
        protected List<IExternalAttributeDefinition> CreateExternalAttributeDefinition(IEnumerable<IExProperty> properties)
        {
            var dic = new Dictionary<string, IExternalAttributeDefinition>();
            foreach (var exProperty in properties)
            {
                string groupLabel;
                string label;
                IfcConfigKey.KeyToLabel(exProperty.Name, out groupLabel, out label);

                if (!dic.ContainsKey(exProperty.Name))
                {
                    var attr = new ExternalAttributeDefinitionCommon(exProperty.Name, label, groupLabel)
                    {
                        ExampleValues = new List<string>(),
                        IsReadOnly = IsAttributeReadOnly(exProperty.Name)
                    };
                    attr.ExampleValues.Add(exProperty.Value?.ToString());

                    dic.Add(exProperty.Name, attr);
                }
                else
                {
                    // The cast holds because only ExternalAttributeDefinitionCommon instances are
                    // added above.
                    var attr = (ExternalAttributeDefinitionCommon)dic[exProperty.Name];
                    attr.ExampleValues.Add(exProperty.Value?.ToString());
                }
            }
            return dic.Values.ToList();
        }
    }
}
