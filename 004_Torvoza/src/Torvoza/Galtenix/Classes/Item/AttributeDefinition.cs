/*
 * Base for attribute definitions, carrying label, string id, read-only flag, type and optional
 * group. It checks whether a value can be stored under the attribute's storage type. Identity is
 * the StringId alone, so two definitions with the same id are equal and hash alike whatever their
 * label or type.
 */
using System;

namespace Torvoza.Galtenix.Classes.Item
{
    public abstract class AttributeDefinition : IEquatable<AttributeDefinition>
    {
        public string Label { get; set; }
        public string StringId { get; protected set; }
        public bool IsReadOnly { get; protected set; }
        public AttributeType AttributeType { get; protected set; }
        public string LabelDescription { get; set; }

        /// <summary>
        /// Appends " (?)" when a description exists; for example, label Weight with a description
        /// gives "Weight (?)".
        /// </summary>
        public string LabelToolTipHint
        {
            get
            {
                var hintMark = string.Empty;
                if (!string.IsNullOrEmpty(LabelDescription))
                {
                    hintMark = " (?)";
                }

                return Label + hintMark;
            }
        }

        public string GroupLabel
        {
            get
            {
                // With no group, the group label is an empty string.
                if (AttributeGroup != null)
                {
                    return AttributeGroup.Label;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Validates by attempting the conversion for the storage type and discarding the result. A
        /// thrown exception becomes false with a message naming the value, its runtime type, the
        /// storage type and the exception message. Null always passes.
        /// </summary>
        public virtual bool CanAssignData(object valueToAssign, out string errorMessage)
        {
            errorMessage = string.Empty;

            if (valueToAssign != null)
            {
                try
                {
                    switch (AttributeType.StorageType)
                    {
                        case AttributeStorageType.Boolean:
                            Convert.ToBoolean(valueToAssign);
                            break;
                        case AttributeStorageType.Decimal:
                            // A double NaN is accepted without converting, since Convert.ToDecimal
                            // throws on NaN.
                            if (!(valueToAssign is double && double.IsNaN((double)valueToAssign)))
                            {
                                Convert.ToDecimal(valueToAssign);
                            }
                            break;
                        case AttributeStorageType.Int:
                            Convert.ToInt32(valueToAssign);
                            break;
                        case AttributeStorageType.Text:
                            Convert.ToString(valueToAssign);
                            break;
                        case AttributeStorageType.Array:
                            // Only the value's type is checked here; array elements are not
                            // validated.
                            if (!(valueToAssign is Array))
                            {
                                errorMessage = "Suppose to get an array but did get {0}!".FormatWith(valueToAssign);
                                return false;
                            }
                            break;
                        // Storage types not listed are rejected rather than passed.
                        default:
                            errorMessage = $"Unknown Storagetype {AttributeType.StorageType}";
                            return false;
                    }
                }
                catch (Exception e)
                {
                    errorMessage = string.Format("Value '{0}' ({1}) can not be assigned to {2}. Message: {3}",
                        valueToAssign, valueToAssign.GetType().Name,
                        AttributeType.StorageType, e.Message);
                    return false;
                }
            }

            return true;
        }

        public AttributeDefinitionGroup AttributeGroup { get; set; }

        public bool Equals(AttributeDefinition other)
        {
            // Equal when the reference is the same or the StringId matches; two definitions whose
            // StringId is null count as equal.
            return ReferenceEquals(this, other) || (!ReferenceEquals(null, other) && string.Equals(StringId, other.StringId));
        }

        public override bool Equals(object obj)
        {
            return obj is AttributeDefinition && Equals((AttributeDefinition)obj);
        }

        public override int GetHashCode()
        {
            // A null StringId hashes to -1, which keeps hashing consistent for definitions equal
            // through null ids.
            if (StringId == null)
            {
                return -1;
            }
            return StringId.GetHashCode();
        }
    }
}
