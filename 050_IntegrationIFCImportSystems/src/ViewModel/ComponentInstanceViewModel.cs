/*
 * Wraps one IFC object and its optional type object for display, caching their names and class
 * names at construction. GetProperties collects displayable properties from the type first and
 * then from the instance. It skips type-key attributes and blank or "-" values.
 * GetInstanceProperty and GetTdbProperty each read a single value, and GetTdbProperty maps a TDB
 * attribute name through the configuration's type and instance attribute lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ifc.Base;
using Ifc.Base.IfcClasses;
using Integration.Ifc;
using Integration.IFCImport.Systems.ImportConfiguration;
using Languages;

namespace Integration.IFCImport.Systems.ViewModel
{
    public class ComponentInstanceViewModel
    {
        private static readonly string[] propertiesBlackList = { };

        public ComponentInstanceViewModel(IfcObject instance, IfcTypeObject type)
        {
            Type = type;
            Instance = instance;
            InstanceName = Instance.Name;
            InstanceClass = Instance.ClassName;
            // Without a type, "-" and a localized bracketed placeholder fill the type name and
            // class, so the type columns still show text.
            if (type != null)
            {
                TypeName = Type.Name;
                TypeClass = Type.ClassName;
            }
            else
            {
                TypeName = "-";
                TypeClass = $"[{Language.GetLang("LANG_NO_TYPE_ASSIGNED")}]";
            }
        }

        public IfcObject Instance { get; private set; }
        public IfcTypeObject Type { get; private set; }

        public string InstanceName { get; private set; }
        public string InstanceClass { get; private set; }
        public string TypeName { get; private set; }
        public string TypeClass { get; private set; }

        #region Properties

        internal PropertyViewModel GetInstanceProperty(string name, TdbImportComponentConfiguration config)
        {
            object value = Instance.GetValueFromKey(name).Value;
            // A null value yields null instead of a view model, so callers must check the result.
            return value == null ? null : new PropertyViewModel(config, Instance, name, value);
        }

        internal List<PropertyViewModel> GetProperties(TdbImportComponentConfiguration config, bool instanceProperties)
        {
            List<PropertyViewModel> properties = new List<PropertyViewModel>();

            // Type properties are added before instance ones, so they come first in the list;
            // names are filtered in raw form but stored after ToOldFormat conversion.
            if (Type != null)
            {
                foreach (var attribute in Type.GetAllProperties())
                {
                    // no key attribute from black list
                    if (propertiesBlackList.Contains(attribute.Name)
                        || IfcConfigKey.IsTypeKey(attribute.Name))
                        continue;
                    // no empty or  "-"
                    string value = Convert.ToString(attribute.Value);
                    // Convert.ToString turns a null value into an empty string, so null, empty and
                    // "-" values are all dropped.
                    if (string.IsNullOrEmpty(value) || value == "-")
                        continue;

                    properties.Add(new PropertyViewModel(
                        config, Type, IfcConfigKey.ToOldFormat(attribute.Name), attribute.Value)
                        );
                }
            }

            // Instance properties are skipped only when a config exists, lists no instance
            // attributes and the caller did not request them; for example, 0 InstanceAttributes
            // with instanceProperties false returns the type list alone, while a null config
            // always continues.
            if (config != null && config.InstanceAttributes.Count == 0 && !instanceProperties)
            {
                return properties;
            }

            foreach (var attribute in Instance.GetAllProperties())
            {
                // no key attribute from black list
                if (propertiesBlackList.Contains(attribute.Name)
                    || IfcConfigKey.IsTypeKey(attribute.Name)) continue;
                // no empty or  "-"
                string value = attribute.Value?.ToString();
                if (string.IsNullOrEmpty(value) || value == "-") continue;

                properties.Add(new PropertyViewModel(
                    config, Instance, IfcConfigKey.ToOldFormat(attribute.Name), attribute.Value)
                    );
            }

            return properties;
        }

        internal string GetTdbProperty(string name, TdbImportComponentConfiguration config)
        {
            if (config != null)
            {
                TdbImportComponentAttributeConfiguration attributeConfig;

                // TDB names match case-insensitively, so "Width" finds an entry whose TdbAttribute
                // is "WIDTH"; the first match wins.
                attributeConfig = config.TypeAttributes.FirstOrDefault(a =>
                    string.Compare(a.TdbAttribute, name, StringComparison.OrdinalIgnoreCase) == 0);
                // A type mapping wins over any instance mapping; if the mapping exists but no type
                // is assigned, the search falls through to the instance mappings.
                if (attributeConfig != null && Type != null)
                {
                    // property found in type
                    return Type.GetExPropertyStringValue(attributeConfig.IfcAttribute);
                }

                attributeConfig = config.InstanceAttributes.FirstOrDefault(a =>
                    string.Compare(a.TdbAttribute, name, StringComparison.OrdinalIgnoreCase) == 0);
                if (attributeConfig != null)
                {
                    // property found in instance
                    return Instance.GetExPropertyStringValue(
                        attributeConfig.IfcAttribute
                        );
                }
            }

            // Null means there is no config or no mapping for the name in either list.
            return null;
        }

        #endregion
    }
}
