namespace Domain.Services.FilterConditions {
    using global::System;
    using global::System.Collections.Generic;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;
    using Infrastructure.Property.Model;

    /// <summary>
    /// Filter Attribute Type Descriptor
    /// </summary>
    public interface IFilterAttributeTypeDescriptor {
        /// <summary>
        /// Returns the Attribute Definition
        /// </summary>
        IAttributeDefinition Definition { get; }
        /// <summary>
        /// Returns the Displayable Definition
        /// </summary>
        IDisplayablePropertyDefinition DisplayableProperty { get; }

        /// <summary>
        /// The string id as defined in <see cref=" IDisplayablePropertyDescriptor" />.
        /// </summary>
        string StringId { get; }

        /// <summary>
        /// Gets the attribute Label.
        /// </summary>
        string Label { get; }

        /// <summary>
        /// Gets the attribute Type.
        /// </summary>
        Infrastructure.AttributeType Type { get; }

        /// <summary>
        /// Gets a value indicating whether this instance can have an empty value defined.
        /// </summary>
        bool SupportEmptyValue { get; }

        /// <summary>
        /// Gets the possible values.
        /// </summary>
        IEnumerable<IFilterValue> PossibleValues { get; }
        /// <summary>
        /// Returns the FilterDefinition Condition
        /// </summary>
        IFilterCondition FilterCondition { get; }
    }
}
