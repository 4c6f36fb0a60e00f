/*
 * Presents the properties of an IFC item as rows for a property grid and writes edits back to the
 * item. Load stores the item. GetDisplayablePropertyDefinitions then reads all of the item's
 * properties, converts area, length and volume values into the project's preferred units, picks a
 * number or text control, and caches each value under the row's id. GetValue and SetValue work on
 * that cache, so they depend on a prior build; SetValue also writes straight to the item, which is
 * why Save only reports success. GlobalId and any property whose name occurs more than once are
 * shown read-only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Property.Providers;
using Domain;
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Icons;
using Frontend.WPF.Property;
using global::Ifc.Base;
using global::Ifc.Base.IfcClasses;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.Property.Model;
using Infrastructure.Units;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Integration.Desktop;
using Integration.Ifc;
using Integration.Ifc.Model;
using ControlType = Infrastructure.Property.Model.ControlType;
using IExProperty = global::Ifc.Base.IExProperty;
using IfcProperty = Desktop.Common.Property.Providers.IfcProperty;
using Frontend.WPF.Services;


namespace Desktop.Ifc
{
    public class IfcExternalObjectDisplayablePropertiesProvider : IIfcExternalObjectDisplayablePropertiesProvider
    {
        private readonly IUnitPreferences projectUnitPreferences;
        private readonly UnitManager unitManager;
        /// <summary>
        /// Refilled from the item on every GetDisplayablePropertyDefinitions call.
        /// </summary>
        private List<IExProperty> allProperties;
        /// <summary>
        /// Maps each row id to its displayed, possibly unit-converted value; it is null until the
        /// first build and is recreated on each one.
        /// </summary>
        private Dictionary<string, object> propertyValues;


        public IfcExternalObjectDisplayablePropertiesProvider(IUnitPreferences projectUnitPreferences,UnitManager unitManager)
        {
            this.projectUnitPreferences = projectUnitPreferences;
            this.unitManager = unitManager;
        }

        public IExternalIfcItem IfcObject { get; private set; }
        public object Icon => IconManager.GetImage("ifc_32.png");
        public bool IsUnlockable => false;
        public bool IsNew => false;
        public bool IsReadOnly => !IfcObject.IsEditable;
        public string Label => IfcObject.Label;
        public string SubTitle => string.Empty;
        public Type SupportedTypes => typeof(IfcExternalObject);
        public IList<IPropertyAction> PropertyActions { get; set; }

        public IDisplayablePropertiesGroupCollection GetDisplayablePropertiesGroupCollection()
        {
            return DisplayablePropertiesGroupCollection.CreateFromDefinitions(GetDisplayablePropertyDefinitions());
        }


        /// <summary>
        /// Rebuilds all definitions, which also resets the value cache, and keeps only the
        /// attribute-backed ones.
        /// </summary>
        public IEnumerable<IAttributeDefinition> GetAttributeDefinitions()
        {
            return GetDisplayablePropertyDefinitions().OfType<IDisplayableAttributeDefinition>().Select(def => def.Definition).AsList();
        }

        public bool SaveMultiple(IEnumerable<IDisplayablePropertiesProvider> providers)
        {
            throw new NotSupportedException();
        }

        public IList<IDisplayablePropertyDefinition> GetDisplayablePropertyDefinitions()
        {
            List<IDisplayablePropertyDefinition> displayablePropertyDefinitions = new List<IDisplayablePropertyDefinition>();
            allProperties = IfcObject.GetAllProperties();
            propertyValues = new Dictionary<string, object>();

            // Computed up front, so every occurrence of a repeated name, the first included, is
            // marked read-only.
            var duplicates = allProperties.GroupBy(p => p.Name).Where(g => g.Count() > 1).ToList();

            // attributes.Type is never shown.
            foreach (var property in allProperties.Where(p => p.Name != "attributes.Type"))
            {
                string label, helpText;
                IfcConfigKey.KeyToLabel(property.Name, out label, out helpText);
                IfcProperty p = new IfcProperty(label, helpText, property.Name) { IsReadOnly = IsPropertyReadOnly(property, duplicates) };

                // Read-only rows get the disabled notice as help text, except GlobalId, which is
                // always read-only and keeps its own help text.
                if (p.IsReadOnly && property.Name != "attributes.GlobalId")
                {
                    p.HelpText = Languages.Language.GetLang("LANG_IFC_PROPERTY_DISABLED");
                }

                //Value and UnitType
                ElementValue elementVal = IfcObject.GetElementValue(new ExternalAttributeDefinitionCommon(property.Name, string.Empty, string.Empty), new UnknownRequestType());

                // If the item returns no element value, the row shows an empty string with no
                // unit.
                object v = string.Empty;

                string unitLabel = null;
                if (elementVal != null)
                {
                    v = elementVal.Value;

                    // A defined unit first yields a label made from the unit type's name. That
                    // label is refined to a symbol only when the unit manager can map the unit to
                    // an IFC unit kind.
                    if (elementVal.UnitType != UnitTypes.Undefined)
                    {
                        unitLabel = $" {elementVal.UnitType}";

                        if (unitManager.TryGetUnitEnumFromUnit(elementVal.UnitType, out var unitEnum, out _))
                        {
                            //Has a unit in IFC file
                            var unitInfos = unitManager.GetUnitInfoForType(unitEnum).ToList();
                            var unitInfo = unitInfos.FirstOrDefault(i => i.Unit == elementVal.UnitType);
                            // If no unit info matches, the label becomes a lone space, which still
                            // replaces the help text below.
                            unitLabel = " " + unitInfo?.Symbol;
                            // Convert may change both the value and the label, but it leaves both
                            // unchanged for other unit kinds, non-double values or failed
                            // conversions.
                            v = Convert(unitEnum, elementVal, unitInfos, v, ref unitLabel);
                        }
                    }
                }

                // A unit label overwrites whatever help text was set above, including the disabled
                // notice.
                if (!string.IsNullOrEmpty(unitLabel))
                {
                    p.HelpText = unitLabel;
                }

                //ControlType
                ControlType controlType;

                // Only a double, converted or not, gets a number control; anything else, including
                // other numeric types, is shown as text.
                if (v is double)
                {
                    controlType = ControlType.Number;
                }
                else
                {
                    controlType = ControlType.Text;
                }

                p.ControlType = controlType;

                // The first occurrence of a name keeps the name as its id, and later ones take the
                // first free suffix, so three properties named Width get the ids Width, Width_(1)
                // and Width_(2).
                if (!propertyValues.ContainsKey(property.Name))
                {
                    displayablePropertyDefinitions.Add(p);
                    propertyValues.Add(property.Name, v);
                }
                else
                {
                    //IFC sucks, accept duplicate properties. Display duplicates inside the property viewer :)))
                    int index = 1;
                    string key;
                    while (true)
                    {
                        key = $"{property.Name}_({index})";
                        if (!propertyValues.ContainsKey(key))
                            break;
                        index++;
                    }

                    // The suffixed key is handed to the row through OverrideId and used as its
                    // cache key.
                    p.OverrideId(key);
                    displayablePropertyDefinitions.Add(p);
                    propertyValues.Add(key, v);
                }

            }


            return displayablePropertyDefinitions;
        }

        public object GetValue(IDisplayablePropertyDefinition property)
        {
            // An id missing from the cache yields null; before the first build the cache itself is
            // null.
            if (!propertyValues.ContainsKey(property.Id))
                return null;

            return propertyValues[property.Id];
        }

        public bool IsPropertyReadOnly(IDisplayablePropertyDefinition definition)
        {
            // A row is locked if the whole item is not editable or if the row was marked read-only
            // when it was built.
            return IsReadOnly || definition.IsReadOnly;
        }

        public bool ValidateChangesBeforeSave(IEnumerable<IProperty> properties)
        {
            return true;
        }

        public void PerformPostSaveActions(IEnumerable<IProperty> properties, bool itemIsNew = false)
        {
        }

        public void PerformPostSaveActions(IEnumerable<IProperty> properties)
        {
        }

        public void RelatedFieldsValueChangedValidation(IProperty changedProperty, IEnumerable<IProperty> properties)
        {
        }

        public void Load(object forItem)
        {
            // The cast throws InvalidCastException for anything that is not an IExternalIfcItem;
            // the value cache is not cleared here, so definitions must be rebuilt before values of
            // the new item are read.
            IfcObject = (IExternalIfcItem)forItem;
        }

        public bool Save()
        {
            // Nothing is left to persist, because SetValue has already written each edit to the
            // item.
            return true;
        }

        public void SetValue(IDisplayablePropertyDefinition property, object value)
        {
            // The cache and the item are updated together, with property.Id passed as the
            // attribute name.
            propertyValues[property.Id] = value;
            IfcObject.SetElementValue(new ElementValue(value), new ExternalAttributeDefinitionCommon(property.Id, string.Empty, string.Empty), true, true);
        }

        /// <summary>
        /// Targets the project's current unit for area, length or volume, and any other unit kind,
        /// or an Undefined preference, skips conversion. For a double that the unit manager
        /// converts, it returns the converted number and sets the label to the target unit's symbol
        /// with no leading space. If the target has no unit info, the label is set to empty, and
        /// the caller then keeps the earlier help text.
        /// </summary>
        private object Convert(IfcUnitEnum unitEnum, ElementValue elementVal, IEnumerable<UnitManager.UnitInfo> infos , object rawValue, ref string unitLabel)
        {
            UnitTypes convertTo = UnitTypes.Undefined;
            switch (unitEnum)
            {
                case IfcUnitEnum.AREAUNIT:
                    convertTo = projectUnitPreferences.GetCurrentAreaUnitType();
                    break;
                case IfcUnitEnum.LENGTHUNIT:
                    convertTo = projectUnitPreferences.GetCurrentLengthUnitType();
                    break;
                case IfcUnitEnum.VOLUMEUNIT:
                    convertTo =  projectUnitPreferences.GetCurrentVolumeUnitType();
                    break;
            }

            if (convertTo != UnitTypes.Undefined)
            {
                if ( elementVal.Value is double value)
                {
                    if (unitManager.TryConvert(value, elementVal.UnitType, convertTo, out var converted, out var error))
                    {
                        var desiredUnitInfo = infos.FirstOrDefault(i => i.Unit == convertTo);
                        rawValue = converted;
                        unitLabel = desiredUnitInfo?.Symbol ?? "";
                    }
                }
            }

            return rawValue;
        }

        private static bool IsPropertyReadOnly(IExProperty property, List<IGrouping<string, IExProperty>> duplicates)
        {
            //Fixed to read-only
            if (property.Name == "attributes.GlobalId")
            {
                return true;
            }

            if (duplicates.Select(p => p.Key).Any(name => name.OrdinalEquals(property.Name)))
            {
                return true;
            }

            return false;
        }

        private sealed class UnknownRequestType : IGetElementValueRequestType
        {
            public UnknownRequestType()
            {
                // No data type is asked for (AttributeDataType has no "unknown"; the IFC objects read
                // only the unit of a request).
                RequestDataType = default(AttributeDataType);
                RequestUnitType = UnitTypes.Undefined;
                Precision = 2;
            }

            public AttributeDataType RequestDataType { get; }

            public UnitTypes RequestUnitType { get; }

            public int? Precision { get; }
        }
    }
}
