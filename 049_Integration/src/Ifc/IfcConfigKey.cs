/*
 * Builds and parses the dotted string keys that name IFC values. Built-in attributes look like
 * "attributes.Name", property-set values like "propertySets.Set.properties.Name", and quantity-set
 * values like "quantitySets.Set.quanteties.Name", and any of these can carry a "type." prefix. The
 * To* methods build keys and the Is* methods test the prefix, ignoring case. The Get* methods
 * split a key back into names and throw ArgumentException when the prefix is wrong. KeyToLabel
 * turns a key into display text, while ToOldFormat and FromOldFormat convert to and from a shorter
 * "Set.Name" or bare-name form.
 */
using System;

namespace Integration.Ifc
{
    public static class IfcConfigKey
    {
        public const string ATTRIBUTES = "attributes";
        public const string PROPERTYSETS = "propertySets";
        public const string PROPERTIES = "properties";
        public const string TYPE = "type";
        public const string QUANTETYSETS = "quantitySets";
        public const string QUANTETIES = "quanteties";

        /// <summary>
        /// Example: ("Pset_WallCommon", "FireRating") gives
        /// "propertySets.Pset_WallCommon.properties.FireRating", which GetPropertySetValueNames
        /// splits back into the same two names.
        /// </summary>
        public static string ToKey(string propertySetName, string propertyName)
        {
            return PROPERTYSETS + "." + propertySetName + "." + PROPERTIES + "." + propertyName;
        }


        /// <summary>
        /// Only the prefix is tested, ignoring case; the ".properties." separator further in is not
        /// checked here.
        /// </summary>
        public static bool IsPropertySetValueKey(string key)
        {
            return key.StartsWith(PROPERTYSETS + ".", StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsTypeKey(string key)
        {
            return key.StartsWith(TYPE + ".", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Resolves to the single-name ToKey overload, so "Name" becomes "type.attributes.Name".
        /// </summary>
        public static string ToTypeKey(string key)
        {
            return TYPE + "." + ToKey(key);
        }

        public static string ToTypeKey(string propertySetName, string propertyName)
        {
            return TYPE + "." + ToKey(propertySetName, propertyName);
        }

        /// <summary>
        /// Strips the "type." prefix and returns the inner key, e.g. "type.attributes.Name" gives
        /// "attributes.Name".
        /// </summary>
        public static string GetKeyFromTypeKey(string key)
        {
            if (!IsTypeKey(key))
            {
                throw new ArgumentException("Key " + key + " is not a type key. Should start with " + TYPE + ".");
            }

            return key.Substring((TYPE + ".").Length);
        }


        /// <summary>
        /// Splits at the first ".properties." after the prefix: the text before it is the set name
        /// and everything after it is the property name, so "propertySets.P.properties.N" gives P
        /// and N.
        /// </summary>
        public static PropertySetKey GetPropertySetValueNames(string key)
        {
            if (!IsPropertySetValueKey(key))
            {
                throw new ArgumentException("Can not get attribute names from key '" + key + "'. Is not a valid propertySet and propertyValue format");
            }

            // start is the length of "propertySets." (13), and end is where ".properties." begins,
            // found ignoring case.
            var start = (PROPERTYSETS + ".").Length;
            var end = key.IndexOf("." + PROPERTIES + ".", StringComparison.OrdinalIgnoreCase);
            var groupLabel = key.Substring(start, end - start);
            var label = key.Substring(end + ("." + PROPERTIES + ".").Length);
            return new PropertySetKey(groupLabel, label);
        }

        public class PropertySetKey
        {
            public PropertySetKey(string propertySetName, string propertyName)
            {
                this.PropertySetName = propertySetName;
                this.PropertyName = propertyName;
            }

            public string PropertySetName { get; }

            public string PropertyName { get; }
        }

        public static string ToQuantitySetKey(string quantitySetName, string quantityName)
        {
            return QUANTETYSETS + "." + quantitySetName + "." + QUANTETIES + "." + quantityName;
        }

        public static bool IsQuantitySetValueKey(string key)
        {
            return key.StartsWith(QUANTETYSETS + ".", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Same splitting as GetPropertySetValueNames, but on the "quantitySets." prefix and the
        /// ".quanteties." separator; the quantity set comes back in PropertySetName.
        /// </summary>
        public static PropertySetKey GetQuantitySetValueNames(string key)
        {
            if (!IsQuantitySetValueKey(key))
            {
                throw new ArgumentException("Can not get attribute names from key '" + key + "'. Is not a valid quantitySet and quantityValue format");
            }

            var start = (QUANTETYSETS + ".").Length;
            var end = key.IndexOf("." + QUANTETIES + ".", StringComparison.OrdinalIgnoreCase);
            var groupLabel = key.Substring(start, end - start);
            var label = key.Substring(end + ("." + QUANTETIES + ".").Length);
            return new PropertySetKey(groupLabel, label); ;
        }



        public static string ToKey(string builtInProperty)
        {
            return ATTRIBUTES + "." + builtInProperty;
        }

        public static bool IsBuiltInKey(string key)
        {
            return key.StartsWith(ATTRIBUTES + ".", StringComparison.OrdinalIgnoreCase);
        }


        public static string GetBuiltInAttributeName(string key)
        {
            if (!IsBuiltInKey(key))
            {
                throw new ArgumentException("Can not get attribute name from key '" + key + "'. Is not a built in property format");
            }
            return key.Substring((ATTRIBUTES + ".").Length);
        }


        /// <summary>
        /// Decodes only built-in and property-set keys, giving "Name" or "Set.Property"; quantity,
        /// type and unrecognised keys are returned unchanged.
        /// </summary>
        public static string KeyToLabel(string key)
        {
            if (IsBuiltInKey(key))
            {
                return GetBuiltInAttributeName(key);
            }

            if (IsPropertySetValueKey(key))
            {
                var values = GetPropertySetValueNames(key);
                return values.PropertySetName + "." + values.PropertyName;
            }

            return key;
        }


        /// <summary>
        /// Built-in keys go to group "Attributes" and set keys to their set name. Anything
        /// unrecognised goes to group "Unknown", with the whole key as the label.
        /// </summary>
        public static void KeyToLabel(string key, out string groupLabel, out string label)
        {
            if (IsBuiltInKey(key))
            {
                groupLabel = "Attributes";
                label = GetBuiltInAttributeName(key);
                return;
            }

            if (IsPropertySetValueKey(key))
            {
                var values = GetPropertySetValueNames(key);
                groupLabel = values.PropertySetName;
                label = values.PropertyName;
                return;
            }

            if (IsQuantitySetValueKey(key))
            {
                var values = GetQuantitySetValueNames(key);
                groupLabel = values.PropertySetName;
                label = values.PropertyName;
                return;
            }

            // Type keys are decoded recursively on the inner key and then marked, so
            // "type.propertySets.P.properties.N" gives group "Type: P" and label "N".
            if (IsTypeKey(key))
            {
                KeyToLabel(GetKeyFromTypeKey(key), out groupLabel, out label);
                groupLabel = "Type: " + groupLabel;
                return;
            }

            groupLabel = "Unknown";
            label = key;
        }

        /// <summary>
        /// Property and quantity keys both become "Set.Name". Any other key is read as a built-in
        /// key, so a type key or an unrecognised key makes GetBuiltInAttributeName throw
        /// ArgumentException.
        /// </summary>
        public static string ToOldFormat(string key)
        {
            if (IsPropertySetValueKey(key))
            {
                var values = GetPropertySetValueNames(key);
                return values.PropertySetName + "." + values.PropertyName;
            }
            if (IsQuantitySetValueKey(key))
            {
                var values = GetQuantitySetValueNames(key);
                return values.PropertySetName + "." + values.PropertyName;
            }
            return GetBuiltInAttributeName(key);
        }

        /// <summary>
        /// A string with no dot is taken as a built-in attribute name. With dots, only the first
        /// two segments are used, so "A.B.C" maps to set A and property B.
        /// </summary>
        public static string FromOldFormat(string key)
        {
            if (key.Contains("."))
            {
                var splitted = key.Split('.');
                if (splitted.Length > 1)
                {
                    // "quantities" found anywhere after the first character, ignoring case,
                    // selects a quantity key, e.g. "BaseQuantities.Length" gives
                    // "quantitySets.BaseQuantities.quanteties.Length".
                    if (key.IndexOf("quantities", StringComparison.InvariantCultureIgnoreCase) > 0)
                    {
                        return ToQuantitySetKey(splitted[0], splitted[1]);
                    }
                    return ToKey(splitted[0], splitted[1]);
                }
            }

            return ToKey(key);
        }
    }
}
