/*
 * Holds one typed attribute value in a separate field per storage type, chosen by
 * Definition.AttributeType.StorageType, and reads it back from that same field. The Value setter
 * rejects writes to read-only definitions and data the definition refuses. It then converts the
 * input to the storage type and raises HasChanged when the stored value differs from the previous
 * one. While a subclass sets InLoad, the read-only check and change tracking are bypassed, and
 * nulls may be converted to defaults. IsEmpty, StrValue and FormattedValue are derived from the
 * same fields.
 */
using System;

namespace Torvoza.Galtenix.Classes.Item {
    /// <summary>
    /// Represents a single attribute (value) inside a Galtenix item.
    /// </summary>
    public abstract class Attribute<TAttributeDefinition> where TAttributeDefinition : AttributeDefinition {
        /// <summary>
        /// The Value setter writes only the field that matches the storage type; the other fields
        /// stay at their defaults.
        /// </summary>
        private string stringVal;
        private decimal? decimalVal;
        private int? intVal;
        private bool? boolVal;
        private object objectVal;

        /// <summary>
        /// Creates a new attribute
        /// </summary>
        /// <param name="definition">The associated definition.</param>
        protected Attribute(TAttributeDefinition definition) {
            Definition = definition;
        }

        /// <summary>
        /// Returns the definition of the attribute defining its characteristics.
        /// </summary>
        public TAttributeDefinition Definition { get; protected set; }

        /// <summary>
        /// Returns true if this attribute has changes since the last save to the database.
        /// </summary>
        public virtual bool HasChanged { get; protected set; }

        /// <summary>
        /// Gets or sets the value of the attribute. The value will be stored in the appropriate native data type.
        /// </summary>
        public virtual object Value {
            get {
                switch (this.Definition.AttributeType.StorageType) {
                    case AttributeStorageType.Text:
                        return stringVal;
                    case AttributeStorageType.Int:
                        return intVal;
                    case AttributeStorageType.Decimal:
                        return decimalVal;
                    case AttributeStorageType.Boolean:
                        return boolVal;
                    default:
                        return objectVal;
                }
            }
            set {
                // Loading bypasses the read-only check so read-only attributes can still receive
                // loaded values.
                if (this.Definition.IsReadOnly && !InLoad) {
                    throw new ApplicationException("Unable to assign value to attribute. Attribute is read only.");
                }

                string failerDetails;
                if (!this.Definition.CanAssignData(value, out failerDetails)) {
                    throw new GaltenixException(string.Format("Can not update attribute '{0}'. Details: {1}", this.Definition.Label, failerDetails));
                }

                // The previous value is captured through the getter so it can be compared with the
                // value read back after conversion and rounding.
                object oldVal = this.Value;
                switch (this.Definition.AttributeType.StorageType) {
                    case AttributeStorageType.Text:
                        // When nulls are not accepted, a null falls through to Convert.ToString,
                        // which yields an empty string.
                        if (value == null && AcceptsNullValues) {
                            stringVal = null;
                        } else if (value is DateTime && this.Definition.AttributeType.UnitType == AttributeUnitType.Date) {
                            stringVal = ((DateTime)value).ToShortDateString();
                        } else {
                            stringVal = Convert.ToString(value);
                        }
                        break;
                    case AttributeStorageType.Int:
                        if (value == null && AcceptsNullValues) {
                            intVal = null;
                        } else {
                            // A null that is not accepted becomes 0 here; input that cannot be
                            // converted makes Convert throw.
                            intVal = Convert.ToInt32(value);
                        }
                        break;
                    case AttributeStorageType.Decimal:
                        if (value == null && AcceptsNullValues) {
                            decimalVal = null;
                        } else if (value is double && double.IsNaN((double)value)) {
                            decimalVal = null;
                        } else {
                            // Rounds to the type's precision using banker's rounding: at precision
                            // 2, 3.14159 becomes 3.14 and 2.345 becomes 2.34. A null that is not
                            // accepted becomes 0.
                            decimalVal = Decimal.Round(Convert.ToDecimal(value), this.Definition.AttributeType.DecimalPrecision);
                        }
                        break;
                    case AttributeStorageType.Boolean:
                        if (value == null && AcceptsNullValues) {
                            boolVal = null;
                        } else {
                            // A null that is not accepted becomes false.
                            boolVal = Convert.ToBoolean(value);
                        }
                        break;
                    default:
                        if (value == null && AcceptsNullValues) {
                            objectVal = null;
                        } else {
                            objectVal = value;
                        }
                        break;
                }

                object newVal = this.Value;
                // Flags a change only outside loading and only when the values differ. Null to
                // null or 5 to 5 leaves HasChanged untouched, while null to an empty string or 5
                // to 6 sets it. The flag is never cleared here.
                if (!InLoad && (oldVal != null || newVal != null) && (oldVal == null || newVal == null || !oldVal.Equals(newVal))) {
                    HasChanged = true;
                }
            }
        }

        /// <summary>
        /// Returns true if the attribute value is empty.
        /// </summary>
        public virtual bool IsEmpty {
            get {
                switch (this.Definition.AttributeType.StorageType) {
                    case AttributeStorageType.Text:
                        return string.IsNullOrEmpty(stringVal);
                    case AttributeStorageType.Int:
                        // Zero, false and null all count as empty for numeric and boolean storage.
                        return (intVal.HasValue && intVal == 0) || !intVal.HasValue;
                    case AttributeStorageType.Decimal:
                        return (decimalVal.HasValue && decimalVal == 0m) || !decimalVal.HasValue;
                    case AttributeStorageType.Boolean:
                        return (boolVal.HasValue && boolVal == false) || !boolVal.HasValue;
                    default:
                        return true;
                }
            }
        }

        /// <summary>
        /// Returns the attribute value as a string.
        /// </summary>
        public virtual string StrValue {
            get {
                if (this.Value != null) {
                    return Convert.ToString(this.Value);
                } else {
                    return String.Empty;
                }
            }
        }

        /// <summary>
        /// Returns the attribute value as a nullable bool.
        /// </summary>
        public virtual bool? BooleanValue {
            // Reads the boolean field directly, so attributes with any other storage type return
            // null here.
            get {
                return boolVal;
            }
        }

        /// <summary>
        /// Returns the value of the attribute as a properly formatted string.
        /// Regional settings apply.
        /// </summary>
        public virtual string FormattedValue {
            get {
                switch (this.Definition.AttributeType.UnitType) {
                    case AttributeUnitType.Date:
                        if (string.IsNullOrEmpty(stringVal)) {
                            return string.Empty;
                        }
                        // Date text is parsed back with DateTime.Parse under the current culture
                        // and reformatted as a short date. An empty string returns empty instead
                        // of reaching the parse.
                        return String.Format("{0:d}", DateTime.Parse(stringVal));
                    case AttributeUnitType.Text:
                    case AttributeUnitType.DateTime:
                        return stringVal ?? string.Empty;
                    case AttributeUnitType.ID:
                        return String.Format("ID: {0}", this.Value);
                    case AttributeUnitType.ForeignKeyID:
                        return String.Format("FKID: {0}", this.Value);
                    case AttributeUnitType.Integer:
                        // A null value formats as an empty string.
                        return String.Format("{0}", intVal);
                    case AttributeUnitType.Numeric:
                        return String.Format("{0}", decimalVal);
                    case AttributeUnitType.Logic:
                        return String.Format("{0}", boolVal);
                    case AttributeUnitType.Area:
                    case AttributeUnitType.Length:
                        return String.Format("{0}", decimalVal);
                    case AttributeUnitType.Hidden:
                        return StrValue;
                    default:
                        return string.Empty;
                }
            }
        }
        protected bool InLoad { get; set; }

        private bool AcceptsNullValues {
            get {
                // Nulls are refused only while loading a DbValueAttributeDefinition whose
                // ReplaceEmptyWithNull is false. In that case a database null becomes an empty
                // string, 0, 0m or false depending on storage type; other definitions always keep
                // null.
                if (this.Definition is DbValueAttributeDefinition && !((DbValueAttributeDefinition)this.Definition).ReplaceEmptyWithNull) {
                    return !InLoad;
                }
                return true;
            }
        }

        /// <summary>
        /// Applies the same read-only and CanAssignData checks as the setter but returns false
        /// instead of throwing; it does not test whether conversion would succeed.
        /// </summary>
        public bool CanAssignValue(object value) {
            string failerDetails;
            return (!this.Definition.IsReadOnly || InLoad) && this.Definition.CanAssignData(value, out failerDetails);
        }
    }

    /// <summary>
    /// Non-generic form bound to DbAttributeDefinition; it adds nothing to the base.
    /// </summary>
    public class Attribute : Attribute<DbAttributeDefinition> {
        public Attribute(DbAttributeDefinition definition) : base(definition) {
        }
    }
}
