/*
 * Wraps an AttributeDefinition for display and lets callers override display settings per proxy
 * without touching the shared definition. Most overridable properties keep a nullable backing
 * field. While that field is null, the getter falls through to the inner displayable definition,
 * or to Definition for IsReadOnly. The constructor copies a few settings into plain properties
 * once. Equality and hashing follow the wrapped Definition, so two proxies over the same
 * definition compare equal.
 */
using Infrastructure.DynGUI;
using Infrastructure.Property.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Infrastructure.ORM.Attribute
{
    public class DisplayableAttributeDefinitionProxy : IDisplayableAttributeDefinition, IDisplayablePropertyDefinition
    {
        /// <summary>
        /// Resolved once in the constructor from Definition; this is the source of every fallback
        /// value.
        /// </summary>
        private readonly IDisplayablePropertyDefinition innerDisplayableAttribute;
        private IList<object> valueChoices;
        
        private int? width;
        private int? height;
        
        private int? numberOfDigits;
        private int? precision;
        
        private bool? includeEmptyValueChoice;

        /// <summary>
        /// Null means no override; IsReadOnly then reads Definition rather than the inner
        /// displayable definition.
        /// </summary>
        private bool? isReadOnly;
        public bool IsReadOnly
        {
            get
            {
                return isReadOnly ?? Definition.IsReadOnly;
            }
            set
            {
                isReadOnly = value;
            }
        }

        public AttributeType AttributeType
        {
            get { return Definition.AttributeType; }
        }

        public string Category => innerDisplayableAttribute.Category;

        private string labelOverride;
        public string Label
        {
            // Assigning null clears the override and restores the inner label; an empty string is
            // an override that shows nothing.
            get { return labelOverride ?? innerDisplayableAttribute.Label; }
            set { labelOverride = value; }
        }

        private string helpTextOverride;
        public string HelpText
        {
            get { return helpTextOverride ?? innerDisplayableAttribute.HelpText; }
            set { helpTextOverride = value; }
        }

        public string Description => innerDisplayableAttribute.Description;
        public ControlType ControlType { get; set; }
        public string ButtonLabel { get; set; }

        public int Width
        {
            // The setter takes a plain int, so once set, the override cannot be cleared back to
            // the inner value; the same holds for Height, NumberOfDigits and Precision.
            get { return width ?? innerDisplayableAttribute.Width; }
            set { width = value; }
        }

        public int Height
        {
            get { return height ?? innerDisplayableAttribute.Height; }
            set { height = value; }
        }

        public int NumberOfDigits
        {
            get { return numberOfDigits ?? innerDisplayableAttribute.NumberOfDigits; }
            set { numberOfDigits = value; }
        }

        public int Precision
        {
            get { return precision ?? innerDisplayableAttribute.Precision; }
            set { precision = value; }
        }

        public IList<object> ValueChoices
        {
            get
            {
                // Mutates the stored list. With choices ["A","B"], the first read yields
                // ["","A","B"], and later reads see "" first and insert nothing more. An empty
                // list, or one whose first item is not a string, also gets "" in front. A null
                // list stays null.
                if (IncludeEmptyValueChoice)
                {
                    var firstValue = valueChoices?.FirstOrDefault();
                    var firstString = firstValue as string;
                    if (firstString == null || !string.IsNullOrEmpty(firstString))
                    {
                        valueChoices?.Insert(0, string.Empty);
                    }
                }
                return valueChoices;
            }
            set
            {
                // Copies into a new list, so the insertion in the getter does not alter the
                // caller's or the inner definition's list.
                valueChoices = value == null ? null : new List<object>(value);
            }
        }

        public bool IncludeEmptyValueChoice
        {
            get { return includeEmptyValueChoice ?? innerDisplayableAttribute.IncludeEmptyValueChoice; }
            set { includeEmptyValueChoice = value; }
        }

        public ICommand Command => innerDisplayableAttribute.Command;
        public string DisplayMemberPath { get; set; }
        public string Id { get; protected set; }
        public string EnabledDisabledById { get; set; }

        private string stringFormatOverride;
        public string StringFormat
        {
            get { return stringFormatOverride ?? innerDisplayableAttribute.StringFormat; }
            set { stringFormatOverride = value; }
        }

        public AttributeDefinition Definition { get; }
        public ValueUpdateBehavior ValueUpdateBehavior { get; set; }

        public DisplayableAttributeDefinitionProxy(AttributeDefinition definition)
        {
            Definition = definition ?? throw new ArgumentNullException(nameof(definition));                       
            // Throws when the definition has no displayable form, so every later fallback read can
            // use innerDisplayableAttribute without a null check.
            innerDisplayableAttribute = definition.AsDisplayableAttributeDefinition() ?? throw new ArgumentException("Expected IDisplayablePropertyDefinition", nameof(definition));
            // ControlType keeps its default value when the definition has no attribute type.
            if (definition.AttributeType != null)
            {
                 ControlType = innerDisplayableAttribute.ControlType;
            }
            EnabledDisabledById = innerDisplayableAttribute.EnabledDisabledById;
            Id = innerDisplayableAttribute.Id;
            DisplayMemberPath = innerDisplayableAttribute.DisplayMemberPath;
            // Goes through the setter, so the proxy owns its own copy of the choices.
            ValueChoices = innerDisplayableAttribute.ValueChoices;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;

            // A proxy compares equal to a bare AttributeDefinition when Definition equals it.
            if (obj is AttributeDefinition attrDef)
                return Definition.Equals(attrDef);

            if (obj.GetType() != GetType())
                return false;

            return Equals((DisplayableAttributeDefinitionProxy)obj);
        }

        public override int GetHashCode()
        {
            // Consistent with Equals, which depends only on Definition.
            return Definition.GetHashCode();
        }

        protected virtual bool Equals(DisplayableAttributeDefinitionProxy other)
        {
            return Definition.Equals(other.Definition);
        }
    }
}
