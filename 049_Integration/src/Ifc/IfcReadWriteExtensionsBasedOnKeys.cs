/*
 * Reads and writes values on IFC object definitions by configuration key, using IfcConfigKey to
 * tell which kind of key it is and to extract names from it. Both GetValueFromKey and
 * SetValueForKey handle a type key by following the object's first IfcRelDefinesByType relation to
 * its relating type, then calling themselves again with the inner key. Property-set writes are
 * passed to SetOrCreatePropertyValueOnObject, which may create the set and the property. The small
 * value classes wrap a read value behind the IIfcValue interfaces, with or without a typed value
 * and a unit.
 */
using System;
using System.Linq;
using Ifc.Base;
using Ifc.Base.IfcClasses;

namespace Integration.Ifc
{
    public static class IfcReadWriteExtensionsBasedOnKeys
    {
        /// <summary>
        /// Resolves a configuration key to a value: an attribute named by the key itself first, then
        /// the key kinds in a fixed order:
        /// built-in attribute, property set, quantity set, then type. Returns null when no kind
        /// matches or the object lacks the named attribute.
        /// </summary>
        public static IIfcValue GetValueFromKey(this IfcObjectDefinition ifcObjectDefinition, string key)
        {
            if (ifcObjectDefinition.Attributes.ContainsKey(key))
            {
                return new IfcValue(ifcObjectDefinition.GetAttribute(key));
            }

            if (IfcConfigKey.IsBuiltInKey(key))
            {
                var attributeName = IfcConfigKey.GetBuiltInAttributeName(key);
                if (ifcObjectDefinition.Attributes.ContainsKey(attributeName))
                {
                    return new IfcValue(ifcObjectDefinition.GetAttribute(attributeName));
                }
            }

            if (IfcConfigKey.IsPropertySetValueKey(key))
            {
                var propertySetNames = IfcConfigKey.GetPropertySetValueNames(key);
                // Unlike the quantity-set branch below, this read is not limited to IfcObject
                // instances.
                return ifcObjectDefinition.GetPropertySetValue(propertySetNames.PropertySetName, propertySetNames.PropertyName);
            }

            if (IfcConfigKey.IsQuantitySetValueKey(key))
            {
                // A quantity key on a definition that is not an IfcObject throws, while the type
                // branch below returns null in the same situation.
                var ifcObject = ifcObjectDefinition as IfcObject;
                if (ifcObject == null)
                {
                    throw new ArgumentException($"Object does not support quantity sets: {ifcObjectDefinition}");
                }

                var propertySetNames = IfcConfigKey.GetQuantitySetValueNames(key);
                return ifcObject.GetQuantitySetValue(propertySetNames.PropertySetName, propertySetNames.PropertyName);
            }

            if (IfcConfigKey.IsTypeKey(key))
            {
                // Each null-conditional step yields null when the object is not an IfcObject, has
                // no IsDefinedBy, or has no type relation. Only the first type relation is used.
                // The inner key can itself be a type key, so the lookup recurses again.
                return (ifcObjectDefinition as IfcObject)?.IsDefinedBy
                    ?.OfType<IfcRelDefinesByType>()
                    .FirstOrDefault()?.RelatingType
                    ?.GetValueFromKey(IfcConfigKey.GetKeyFromTypeKey(key));
            }

            return null;
        }

        /// <summary>
        /// Unlike GetValueFromKey, the raw key is never tried as an attribute name. Key kinds are
        /// tried in the order built-in, property set, type, and any other key reaches the
        /// ArgumentException at the end.
        /// </summary>
        public static void SetValueForKey(this IfcObjectDefinition ifcObjectDefinition, string key, object value)
        {
            if (IfcConfigKey.IsBuiltInKey(key))
            {
                var attributeName = IfcConfigKey.GetBuiltInAttributeName(key);
                // The IFC value cases come before the plain CLR cases, so existing IFC values are
                // stored unchanged. Every case returns, so a built-in key never falls into the
                // later branches.
                switch (value)
                {
                    case IfcSimpleValue ifcSimpleValue:
                        ifcObjectDefinition.SetAttribute(attributeName, ifcSimpleValue);
                        return;
                    case IfcMeasureValue ifcMeasureValue:
                        ifcObjectDefinition.SetAttribute(attributeName, ifcMeasureValue);
                        return;
                    case string stringValue:
                        ifcObjectDefinition.SetAttribute(attributeName, stringValue);
                        return;
                    case double doubleValue:
                        ifcObjectDefinition.SetAttribute(attributeName, doubleValue);
                        return;
                    case decimal decimalValue:
                        // The attribute has no decimal overload here, so the value is narrowed to
                        // double. This can lose precision beyond about 15–17 significant digits.
                        ifcObjectDefinition.SetAttribute(attributeName, (double)decimalValue);
                        return;
                    case int intValue:
                        ifcObjectDefinition.SetAttribute(attributeName, intValue);
                        return;
                    case bool boolValue:
                        ifcObjectDefinition.SetAttribute(attributeName, boolValue);
                        return;
                    case null:
                        // Null is stored as an empty string, not null. This differs from
                        // property-set writes, which clear the nominal value.
                        ifcObjectDefinition.SetAttribute(attributeName, string.Empty);
                        return;
                    default:
                        // The value cannot be null at this point, because the null case matched
                        // earlier, so GetType is always available for the message.
                        throw new NotImplementedException($"Unknown value type to set for key: '{ifcObjectDefinition.GetType().Name}'.'{key}'. Value: {value} ({value.GetType()})");
                }
            }

            if (IfcConfigKey.IsPropertySetValueKey(key))
            {
                // Only IfcObject exposes the IsDefinedBy relations that the set lookup and
                // creation work through.
                if (!(ifcObjectDefinition is IfcObject ifcObject))
                {
                    throw new ArgumentException($"Object does not support property sets: {ifcObjectDefinition}");
                }

                var propertySetNames = IfcConfigKey.GetPropertySetValueNames(key);
                ifcObject.SetOrCreatePropertyValueOnObject(propertySetNames.PropertySetName, propertySetNames.PropertyName, value);
                return;
            }

            // A type key on a definition that is not an IfcObject skips this branch and throws
            // below.
            if (IfcConfigKey.IsTypeKey(key) && ifcObjectDefinition is IfcObject typedObject)
            {
                var relatingType = typedObject.IsDefinedBy
?.OfType<IfcRelDefinesByType>()
    .FirstOrDefault()?.RelatingType;
                // If there is no type relation, relatingType is null and the write is silently
                // dropped, yet the method still returns normally.
                relatingType?.SetValueForKey(IfcConfigKey.GetKeyFromTypeKey(key), value);
                return;
            }

            throw new ArgumentException($"Unsupported format for key: '{key}'. Unable to set value: '{value}'");
        }
    }

    /// <summary>
    /// An untyped wrapper, used for raw attribute values read by key.
    /// </summary>
    internal class IfcValue : IIfcValue
    {
        public IfcValue(object value)
        {
            Value = value;
        }

        public object Value { get; }
    }

    /// <summary>
    /// A typed wrapper. The explicit interface member exposes the same value boxed, for callers
    /// that only know IIfcValue.
    /// </summary>
    internal class IfcValue<T> : IIfcValue<T>
        where T : IConvertible
    {
        public IfcValue(T value)
        {
            Value = value;
        }

        public T Value { get; }

        object IIfcValue.Value => Value;
    }

    /// <summary>
    /// A double value paired with its IFC named unit.
    /// </summary>
    internal class IfcValueWithUnit : IfcValue<double>, IIfcValueWithUnit
    {
        public IfcValueWithUnit(double value, IfcNamedUnit unit)
            : base(value)
        {
            Unit = unit;
        }
        public IfcNamedUnit Unit { get; }
    }

    /// <summary>
    /// A value of any type paired with a unit, for values that are not a plain double.
    /// </summary>
    internal class IfcObjectValueWithUnit : IIfcValueWithUnit
    {
        public IfcObjectValueWithUnit(object value, IfcNamedUnit unit)
        {
            Value = value;
            Unit = unit;
        }

        public IfcNamedUnit Unit { get; }

        public object Value { get; }
    }
}
