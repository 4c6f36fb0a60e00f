/*
 * Writes one named property value onto an IFC object, creating what is missing along the way. The
 * method first finds or creates the property set among the object's IsDefinedBy relations, then
 * finds or creates the IfcPropertySingleValue by name inside it. Finally, it converts the CLR
 * value into an IFC nominal value. All new entities are created through the object's own
 * ObjectStore used as IIfcWriter, and lookups match names exactly.
 */
using System;
using System.Linq;
using Ifc.Base;
using Ifc.Base.IfcClasses;

namespace Integration.Ifc
{
    internal static class IfcWriteExtensions
    {

        public static void SetOrCreatePropertyValueOnObject(this IfcObject ifcRoot, string propertySetName, string propertyName, object value)
        {
            var property = ifcRoot
                .GetOrCreatePropertySet(propertySetName, ifcRoot.ObjectStore)
                .GetOrCreateProperty(propertyName, ifcRoot.ObjectStore);
            // The set and property are created before this switch. A value type that is rejected
            // therefore still leaves them in the store.
            switch (value)
            {
                case IfcSimpleValue ifcSimpleValue:
                    property.NominalValue = ifcSimpleValue;
                    break;
                case IfcMeasureValue ifcMeasureValue:
                    property.NominalValue = ifcMeasureValue;
                    break;
                case int intValue:
                    // Integers map to IfcInteger, booleans to IfcBoolean, and decimal and double
                    // to IfcReal. Strings map to IfcText.
                    property.NominalValue = new IfcInteger(intValue);
                    break;
                case bool boolValue:
                    property.NominalValue = new IfcBoolean(boolValue);
                    break;
                case decimal decimalValue:
                    property.NominalValue = new IfcReal((double)decimalValue);
                    break;
                case double doubleValue:
                    property.NominalValue = new IfcReal(doubleValue);
                    break;
                case string stringValue:
                    property.NominalValue = new IfcText(stringValue);
                    break;
                case null:
                    // Null clears the nominal value, whereas a built-in attribute set through
                    // SetValueForKey stores an empty string instead.
                    property.NominalValue = null;
                    break;
                default:
                    // A boxed DateTime cannot match the earlier cases. It is stored as text using
                    // ToShortDateString, so the result follows the current culture.
                    var dateTime = value as DateTime?;
                    if (dateTime.HasValue)
                    {
                        property.NominalValue = new IfcText(dateTime.Value.ToShortDateString());
                        break;
                    }

                    throw new ArgumentException($"Do not know how to set property value of type '{value.GetType()}'. Value: '{value}'");
            }
        }

        private static IfcPropertySet GetPropertySetIfExists(this IfcObject ifcRoot, string propertySetname)
        {
            // Only relations of type IfcRelDefinesByProperties whose definition is an
            // IfcPropertySet are compared. The first set whose name matches exactly wins.
            foreach (var definition in ifcRoot.IsDefinedBy)
            {
                if (!(definition is IfcRelDefinesByProperties ifcRelDefinesByProperties))
                {
                    continue;
                }

                var property = ifcRelDefinesByProperties.RelatingPropertyDefinition;
                var ifcPropertySet = property as IfcPropertySet;
                if (ifcPropertySet != null && ifcPropertySet.Name == propertySetname)
                {
                    return ifcPropertySet;
                }
            }

            return null;
        }

        private static IfcPropertySet GetOrCreatePropertySet(this IfcObject ifcRoot, string propertySetName, IIfcWriter store)
        {
            var ifcPropertySet = ifcRoot.GetPropertySetIfExists(propertySetName);
            if (ifcPropertySet != null)
            {
                return ifcPropertySet;
            }

            // The new relation links the new set to this object only.
            var propertySet = store.New<IfcPropertySet>(x => x.Name = propertySetName);
            var relDefines = store.New<IfcRelDefinesByProperties>(x =>
           {
               x.RelatingPropertyDefinition = propertySet;
               x.RelatedObjects = new Aggregate<IfcObject>(new[] { ifcRoot });
           });

            // Adding the relation to IsDefinedBy lets a later call for the same set name find it
            // here, instead of creating a second set.
            if (ifcRoot.IsDefinedBy.IsLoaded)
            {
                ifcRoot.IsDefinedBy.Add(relDefines);
            }

            return propertySet;
        }

        private static IfcPropertySingleValue GetPropertySingleValueIfExists(this IfcPropertySet ifcPropertySet, string propertyName)
        {
            // A null HasProperties collection is treated as containing no properties.
            if (ifcPropertySet.HasProperties == null)
            {
                return null;
            }

            foreach (var property in ifcPropertySet.HasProperties)
            {
                var ifcPropertySingleValue = property as IfcPropertySingleValue;
                if (ifcPropertySingleValue != null && ifcPropertySingleValue.Name == propertyName)
                {
                    return ifcPropertySingleValue;
                }
            }

            return null;
        }

        private static IfcPropertySingleValue GetOrCreateProperty(this IfcPropertySet ifcPropertySet, string propertyName, IIfcWriter store)
        {
            var property = ifcPropertySet.GetPropertySingleValueIfExists(propertyName);
            if (property != null)
            {
                return property;
            }

            property = store.New<IfcPropertySingleValue>(x => x.Name = propertyName);

            // An existing non-empty collection is appended to. A null or empty collection is
            // replaced with one holding only the new property.
            if (ifcPropertySet.HasProperties != null && ifcPropertySet.HasProperties.Any())
            {
                ifcPropertySet.HasProperties.Add(property);
            }
            else
            {
                ifcPropertySet.HasProperties = new Aggregate<IfcProperty>(new[] { property });
            }

            return property;
        }
    }
}
