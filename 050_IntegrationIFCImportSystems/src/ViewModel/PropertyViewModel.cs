/*
 * Holds one displayed IFC property: a label built from its config key, its value and, when a
 * component configuration maps it, the target attribute it is imported to. GroupLabel and
 * GroupOrder sort rows into grouped, differing-value and remaining sections, and AddValue lets one
 * row collect differing values seen across instances.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Ifc.Base;
using Ifc.Base.IfcClasses;
using Integration.IFCImport.Systems.ImportConfiguration;
using Integration.Ifc;
using Languages;

namespace Integration.IFCImport.Systems.ViewModel
{
    public class PropertyViewModel
    {
        readonly bool isGroupedBy;
        readonly IfcObjectDefinition ifcObject;
        readonly TdbImportComponentConfiguration componentConfiguration;
        object value;
        bool hasManyValues;
        List<object> values;

        public PropertyViewModel(TdbImportComponentConfiguration componentConfiguration, IfcObjectDefinition ifcObject, string propertyName, object value)
        {
            this.componentConfiguration = componentConfiguration;
            this.ifcObject = ifcObject;

            Name = IfcConfigKey.KeyToLabel(propertyName);
            Value = value;

            // Without a component configuration, or without an attribute mapping for this object
            // and property, the row stays ungrouped and ImportDataTo stays null.
            if (this.componentConfiguration != null)
            {
                var attributeConfig = this.componentConfiguration.GetAttributeConfiguration(this.ifcObject, propertyName);
                if (attributeConfig != null)
                {
                    ImportDataTo = attributeConfig.TdbAttribute;
                    isGroupedBy = true;
                }
            }
        }

        public string GroupLabel
        {
            get
            {
                if (IsGroupedBy) return Language.GetLang("LANG_GROUPED_VALUES");
                if (hasManyValues) return Language.GetLang("LANG_DIFFERENT_VALUES");
                return Language.GetLang("LANG_THE_REST");
            }
        }

        public int GroupOrder
        {
            get
            {
                const int maxGroupOrder = 0;
                int notGrouped = IsGroupedBy ? 0 : 1;
                int notImportable = string.IsNullOrEmpty(ImportDataTo) ? 0 : 1;
                int singleValue = hasManyValues ? 0 : 1;
                // Lower numbers sort first. A grouped, mapped, single-valued row gives 0 + 0 + 1 +
                // 5 = 6, and a grouped row with many values gives 0 or 1. An ungrouped row with
                // many values gives 10, and an ungrouped single-valued row gives 15, so grouped
                // rows come before differing ones and differing ones before the rest.
                return maxGroupOrder + 10 * notGrouped + 1 * notImportable + 5 * singleValue;
            }
        }

        /// <summary>
        /// Indicator whether the property is in the instance list and has different values between instances.
        /// </summary>
        public bool HasManyValues
        {
            get { return hasManyValues; }
        }

        public IfcObjectDefinition IfcObject
        {
            get { return ifcObject; }
        }

        public string ImportDataTo
        {
            get;
            private set;
        }

        public bool IsGroupedBy
        {
            get { return isGroupedBy; }
        }

        /// <summary>
        /// Is a property of the TypeObject and not the instance.
        /// </summary>
        public bool IsTypeProperty
        {
            get { return ifcObject is IfcTypeObject; }
        }

        public string Label
        {
            get
            {
                return (IsTypeProperty ? Language.GetLang("LANG_TYPE") : Language.GetLang("LANG_INSTANCE")) + ": " + Name;
            }
        }

        public string Name
        {
            get;
            private set;
        }

        public object Value
        {
            get
            {
                // Once AddValue has collected values, the row shows them joined, each followed by
                // a comma and a space, so 3 and 5 give "3, 5, ". Otherwise the single constructor
                // value is returned.
                if (values != null)
                {
                    StringBuilder sb = new StringBuilder();
                    values.ForEach(val => sb.AppendFormat("{0}, ", val));
                    return sb.ToString();
                }
                return value;
            }
            private set { this.value = value; }
        }

        internal void AddValue(object newValue)
        {
            // A value equal to the currently displayed Value is ignored, and Contains filters
            // repeats, so each distinct added value is kept once; any value that gets past the
            // first check marks the row as having many values.
            if (newValue.Equals(Value)) return;
            if (values == null)
            {
                values = new List<object>();
            }

            if (!values.Contains(newValue))
            {
                values.Add(newValue);
            }

            hasManyValues = true;
        }
    }
}
