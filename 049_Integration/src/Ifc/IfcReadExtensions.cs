/*
 * Extension methods that read values from IFC object definitions. Occurrences (IfcObject) reach
 * their property and quantity sets through IfcRelDefinesByProperties relations in IsDefinedBy, and
 * types (IfcTypeObject) through HasPropertySets; any other definition yields nothing. Values come
 * back with the unit stored on the property or quantity, or else with the store's default unit for
 * that measure kind. GetExProperty and its string and bool variants read by configuration key,
 * converting it with IfcConfigKey.FromOldFormat first. Set and value names are compared exactly
 * and case-sensitively, and the first match wins.
 */
using System.Linq;
using Ifc.Base.IfcClasses;

namespace Integration.Ifc
{
    public static class IfcReadExtensions
    {
        /// <summary>
        /// Null when the store's default for that kind is not an IfcNamedUnit.
        /// </summary>
        public static IfcNamedUnit GetDefaultUnit(this IfcObjectDefinition ifcRoot, IfcUnitEnum type)
        {
            return ifcRoot.ObjectStore.DefaultUnits.GetFor(type) as IfcNamedUnit;
        }

        /// <summary>
        /// Searches property sets in relation order and returns the first single-value match found
        /// by FindProperty. Returns null when nothing matches, or when the definition is neither an
        /// object nor a type.
        /// </summary>
        public static IIfcValueWithUnit GetPropertySetValue(
            this IfcObjectDefinition ifcRoot,
            string propetySetName,
            string propertyName)
        {
            if (ifcRoot is IfcObject ifcObject)
            {
                foreach (
                    var propertySetDefinition in
                    ifcObject.IsDefinedBy.Select(rel => rel as IfcRelDefinesByProperties)
                        .Where(x => x != null)
                        .Select(rel => rel.RelatingPropertyDefinition))
                {
                    var result = FindProperty(ifcRoot, propetySetName, propertyName, propertySetDefinition);
                    if (result != null)
                    {
                        return result;
                    }
                }
            }
            else if (ifcRoot is IfcTypeObject ifcTypeObject)
            {
                if (ifcTypeObject.HasPropertySets != null)
                {
                    foreach (var propertySetDefinition in ifcTypeObject.HasPropertySets)
                    {
                        var result = FindProperty(ifcRoot, propetySetName, propertyName, propertySetDefinition);
                        if (result != null)
                        {
                            return result;
                        }
                    }
                }
            }

            return null;
        }


        /// <summary>
        /// Searches only IfcElementQuantity sets named quantitySetName. The first quantity with the
        /// given name decides the result, and its type picks the default unit used when it has
        /// none.
        /// </summary>
        public static IIfcValueWithUnit GetQuantitySetValue(
            this IfcObject ifcRoot,
            string quantitySetName,
            string quantityName)
        {
            foreach (var relDefines in ifcRoot.IsDefinedBy)
            {
                if (relDefines is IfcRelDefinesByProperties relDefinesByProperties)
                {
                    if (relDefinesByProperties.RelatingPropertyDefinition is IfcElementQuantity quantities &&
                        quantities.Name == quantitySetName)
                    {
                        foreach (var qty in quantities.Quantities)
                        {
                            if (qty.Name == quantityName)
                            {
                                if (qty is IfcQuantityArea areaQty)
                                {
                                    return new IfcValueWithUnit(((double?)areaQty.AreaValue).Value, areaQty.Unit ??
                                                                                         GetDefaultUnit(ifcRoot,
                                                                                             IfcUnitEnum.AREAUNIT));
                                }

                                // Count quantities keep their own unit, which may be null, with no
                                // default fallback.
                                if (qty is IfcQuantityCount countQty)
                                {
                                    return new IfcValueWithUnit(((int?)countQty.CountValue).Value, countQty.Unit);
                                }

                                if (qty is IfcQuantityLength lengthQty)
                                {
                                    return new IfcValueWithUnit(((double?)lengthQty.LengthValue).Value, lengthQty.Unit ??
                                                                                             GetDefaultUnit(ifcRoot,
                                                                                                 IfcUnitEnum.LENGTHUNIT));
                                }

                                if (qty is IfcQuantityVolume volumeQty)
                                {
                                    return new IfcValueWithUnit(((double?)volumeQty.VolumeValue).Value, volumeQty.Unit ??
                                                                                             GetDefaultUnit(ifcRoot,
                                                                                                 IfcUnitEnum.VOLUMEUNIT));
                                }


                                if (qty is IfcQuantityWeight weightQty)
                                {
                                    return new IfcValueWithUnit(((double?)weightQty.WeightValue).Value, weightQty.Unit ??
                                                                                             GetDefaultUnit(ifcRoot,
                                                                                                 IfcUnitEnum.MASSUNIT));
                                }


                                if (qty is IfcQuantityTime timeQty)
                                {
                                    return new IfcValueWithUnit(((double?)timeQty.TimeValue).Value, timeQty.Unit ??
                                                                                         GetDefaultUnit(ifcRoot,
                                                                                             IfcUnitEnum.TIMEUNIT));
                                }

                                // Any other quantity type with a matching name throws instead of
                                // being skipped.
                                throw new System.NotImplementedException(string.Format("Not implemented quantity type: {0}", qty));
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Expects the short form: "Pset.Width" is looked up as
        /// "propertySets.Pset.properties.Width", and "Name" as "attributes.Name". A key containing
        /// "quantities" after its first character is read as a quantity key.
        /// </summary>
        public static IIfcValue GetExProperty(this IfcObjectDefinition ifcRoot, string key)
        {
            string ifcKey = IfcConfigKey.FromOldFormat(key);
            return ifcRoot.GetValueFromKey(ifcKey);
        }

        /// <summary>
        /// Counts only IfcPropertySet definitions, so a quantity set with the same name returns
        /// false.
        /// </summary>
        public static bool HasPropertySet(this IfcObjectDefinition ifcRoot, string propetySetName)
        {
            if (ifcRoot is IfcObject ifcObject)
            {
                if (ifcObject
                    .IsDefinedBy.Select(rel => rel as IfcRelDefinesByProperties)
                    .Where(x => x != null)
                    .Select(relDefinesByProperty => relDefinesByProperty.RelatingPropertyDefinition as IfcPropertySet)
                    .Any(propertySetDefinition => propertySetDefinition != null && propertySetDefinition.Name == propetySetName))
                {
                    return true;
                }
            }
            else if (ifcRoot is IfcTypeObject ifcTypeObject)
            {
                // As in GetPropertySetValue, a null HasPropertySets is treated as having no sets.
                return ifcTypeObject.HasPropertySets != null && ifcTypeObject.HasPropertySets
                    .Select(psetDef => psetDef as IfcPropertySet)
                    .Any(psetDef => psetDef != null && psetDef.Name == propetySetName);
            }

            return false;
        }

        /// <summary>
        /// Null when the key has no value or its raw value is null. Struct values are unwrapped
        /// first, and the rest is formatted by Convert.ToString using the current culture.
        /// </summary>
        public static string GetExPropertyStringValue(this IfcObjectDefinition ifcRoot, string key)
        {
            var exProperty = ifcRoot.GetExProperty(key);

            if (exProperty == null)
            {
                return null;
            }

            var value = exProperty.Value;

            if (value is IValueStruct valueStruct)
            {
                value = valueStruct.GetRawValue();
            }

            if (value == null)
            {
                return null;
            }

            return System.Convert.ToString(value);
        }

        /// <summary>
        /// A missing property gives false. Otherwise Convert.ToBoolean applies, so nonzero numbers
        /// are true, null is false, and strings other than "True" or "False" throw FormatException.
        /// </summary>
        public static bool GetExPropertyBoolValue(this IfcObjectDefinition ifcRoot, string key)
        {
            var exProperty = ifcRoot.GetExProperty(key);

            if (exProperty == null)
            {
                return false;
            }

            object value = exProperty.Value;

            if (value is IValueStruct valueStruct)
            {
                return System.Convert.ToBoolean(valueStruct.GetRawValue());
            }

            return System.Convert.ToBoolean(value);
        }

        /// <summary>
        /// Returns null unless psetDef is an IfcPropertySet with the requested name; inside it,
        /// only IfcPropertySingleValue entries are matched.
        /// </summary>
        private static IIfcValueWithUnit FindProperty(IfcObjectDefinition ifcRoot, string propetySetName,  string propertyName, IfcPropertySetDefinition psetDef)
        {
            if (!(psetDef is IfcPropertySet propertySet) || propertySet.Name != propetySetName)
            {
                return null;
            }

            foreach (var property in propertySet.HasProperties)
            {
                if (property is IfcPropertySingleValue singleValue && singleValue.Name == propertyName)
                {
                    IfcUnitEnum knownUnit = GetKnownUnit(singleValue);
                    // An explicit unit wins; otherwise length, area and volume measures take the
                    // store default, so an IfcLengthMeasure with no unit gets the default
                    // LENGTHUNIT. Other values get no unit, and a unit that is not an IfcNamedUnit
                    // becomes null through the as cast.
                    object unit = singleValue.Unit ?? (knownUnit == IfcUnitEnum.USERDEFINED
                                      ? null
                                      : ifcRoot.GetDefaultUnit(knownUnit));

                    return new IfcObjectValueWithUnit(singleValue.NominalValue, unit as IfcNamedUnit);
                }
            }

            return null;
        }

        /// <summary>
        /// Maps three measure types to their unit kind; USERDEFINED tells FindProperty to apply no
        /// default unit.
        /// </summary>
        private static IfcUnitEnum GetKnownUnit(IfcPropertySingleValue ifcPropertySingleValue)
        {
            IfcUnitEnum type = IfcUnitEnum.USERDEFINED;
            if (ifcPropertySingleValue.NominalValue is IfcLengthMeasure)
            {
                type = IfcUnitEnum.LENGTHUNIT;
            }
            else if (ifcPropertySingleValue.NominalValue is IfcAreaMeasure)
            {
                type = IfcUnitEnum.AREAUNIT;
            }
            else if (ifcPropertySingleValue.NominalValue is IfcVolumeMeasure)
            {
                type = IfcUnitEnum.VOLUMEUNIT;
            }
            return type;
        }

    }

}
