/*
 * Wraps one IFC object and its optional type object for display. Names and classes are read once
 * in the constructor. Property view models are built on request. GetProperties lists the type's
 * usable properties ahead of the instance's. GetTdbProperty turns a configured attribute name into
 * the matching IFC property value, checking type mappings before instance mappings.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Torvoza.Edm.IfcClasses;
using Torvoza.Galtenix.Midafen.IfcImport.Model;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Midafen.IfcImport.ViewModel
{
    public class ComponentInstanceViewModel
    {
        /// <summary>
        /// Keys listed here are skipped by both loops in GetProperties.
        /// </summary>
        private static string[] propertiesBlackList = new string[] {
        };

        public ComponentInstanceViewModel(IfcObject instance, IfcTypeObject type)
        {
            Type = type;
            Instance = instance;

            InstanceName = (string)Instance.Name;
            InstanceClass = Instance.ClassName;

            // Without a type object, the type columns get a dash and a localized bracketed label
            // instead of being left null.
            if (type != null)
            {
                TypeName = (string)Type.Name;
                TypeClass = Type.ClassName;
            }
            else
            {
                TypeName = "-";
                TypeClass = String.Format("[{0}]", Language.Language.GetLang("LANG_NO_TYPE_ASSIGNED"));
            }
        }

        public IfcObject Instance { get; private set; }
        public IfcTypeObject Type { get; private set; }        

        public string InstanceName { get; private set; }
        public string InstanceClass { get; private set; }

        public string TypeName { get; private set; }
        public string TypeClass { get; private set; }

        internal PropertyViewModel GetInstanceProperty(string name, TdbImportComponentConfiguration config)
        {
            // A null value yields null rather than an empty view model, so callers must check the
            // result.
            var value = Instance.GetExProperty(name).Value;

            return value != null
                       ? new PropertyViewModel(config, Instance, name, value)
                       : null;
        }

        internal List<PropertyViewModel> GetProperties(TdbImportComponentConfiguration config, bool instanceProperties)
        {
            List<PropertyViewModel> props = new List<PropertyViewModel>();

            if (Type != null)
            {
                foreach (var prop in Type.AllExProperties)
                {
                    if (propertiesBlackList.Contains(prop.Key)) continue;
                    
                    string val = prop.Value.ToString();
                    // A property whose string form is empty or exactly "-" counts as unset and is
                    // left out.
                    if (!string.IsNullOrEmpty(val) && val != "-")
                    {
                        props.Add(new PropertyViewModel(config, Type, prop.Key, prop.Value.Value));
                    }
                }
            }

            // With a non-null config that maps no instance attributes and instanceProperties
            // false, only type properties are returned. A null config always adds instance
            // properties after the type ones.
            if (config != null && config.InstanceAttributes.Count == 0 && !instanceProperties)
            {
                return props;
            }

            var instance = Instance;
            
            foreach (var prop in instance.AllExProperties)
            {
                if (propertiesBlackList.Contains(prop.Key)) continue;
                
                string val = prop.Value.ToString();
                if(!string.IsNullOrEmpty(val) && val != "-")
                {
                    props.Add(new PropertyViewModel(config, instance, prop.Key, prop.Value.Value));
                }
            }

            return props;
        }

        internal string GetTdbProperty(string name, TdbImportComponentConfiguration config)
        {
            if (config != null)
            {
                TdbImportComponentAttributeConfiguration attrConfig;

                // Names match case-insensitively under the current culture, so "Width" finds a
                // mapping written "WIDTH".
                attrConfig = config.TypeAttributes.FirstOrDefault(a => string.Compare(a.TdbAttribute, name, StringComparison.CurrentCultureIgnoreCase) == 0);
                // A type mapping wins for the same name. If Type is null, the instance mappings
                // are searched instead.
                if (attrConfig != null && Type != null)
                {
                    return Type.GetExPropertyStringValue(attrConfig.IfcAttribute);
                }

                attrConfig = config.InstanceAttributes.FirstOrDefault(a => string.Compare(a.TdbAttribute, name, StringComparison.CurrentCultureIgnoreCase) == 0);
                if (attrConfig != null)
                {
                    return Instance.GetExPropertyStringValue(attrConfig.IfcAttribute);
                }
            }

            // Reached when config is null or neither list maps the name.
            return null;
        }
    }
}
