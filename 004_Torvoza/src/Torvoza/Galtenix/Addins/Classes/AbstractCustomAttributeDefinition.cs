namespace Torvoza.Galtenix.Addins.Classes
{
    using Integration.Concepts;
    using Integration.Concepts.Model;
    using Infrastructure.Syntax;

    /// <summary>
    /// Represents an abstract definition for custom attributes
    /// </summary>
    /// <seealso cref="Integration.Concepts.AttributeDefinitions.ExternalAttributeDefinitionCommon" />
    /// <seealso cref="IExternalCustomAttributeDefinition" />
    public abstract class AbstractCustomAttributeDefinition : Integration.Concepts.AttributeDefinitions.ExternalAttributeDefinitionCommon, IExternalCustomAttributeDefinition
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractCustomAttributeDefinition" /> class.
        /// </summary>
        /// <param name="stringId">The string unique identifier.</param>
        /// <param name="label">The label.</param>
        /// <param name="groupLabel">The group label.</param>
        /// <param name="readOnly">If set to <c>true</c> is read only.</param>
        protected AbstractCustomAttributeDefinition(string stringId, string label, string groupLabel, bool readOnly) : base(stringId, label, groupLabel)
        {
            // Read-only status is fixed at construction. Label data is handled by the base class.
            this.IsReadOnly = readOnly;
        }

        /// <summary>
        /// Labels the tool tip hint.
        /// </summary>
        /// <value>The label tool tip hint.</value>
        public override string LabelToolTipHint
        {
            get
            {
                // A non-empty description appends " (?)" to the label: label "Area" with a
                // description gives "Area (?)"; a null or empty description gives "Area".
                string labelDescInfo =
                    string.IsNullOrEmpty(this.LabelDescription)
                        ? string.Empty
                        : " (?)";
                return this.Label + labelDescInfo;
            }
        }

        /// <summary>
        /// Gets the value from the specified object. If the passed type is null, the type is guessed from the object
        /// </summary>
        /// <param name="fromObject">The object from which the value should be taked.</param>
        /// <returns>Element value from specified object.</returns>
        public ElementValue GetValueFrom(object fromObject)
        {
            // Passing Nothing makes the overload that subclasses implement work out the request
            // type itself, which can give a different result from passing an explicit type.
            return this.GetValueFrom(fromObject, Maybe<IGetElementValueRequestType>.Nothing);
        }

        /// <summary>
        /// Gets the value from the specified object.
        /// </summary>
        /// <param name="fromObject">The object from which the value should be taken.</param>
        /// <param name="getValueAsRequestType">Type of the getter request (if set to <c>Maybe{IGetElementValueRequestType}.Nothing</c> the type of the request type will be automatically evaluated which could cause some problems).</param>
        /// <returns>Element value from specified object.</returns>
        public abstract ElementValue GetValueFrom(
           object fromObject,
           Maybe<IGetElementValueRequestType> getValueAsRequestType);

        /// <summary>
        /// Sets the value to specified string value.
        /// </summary>
        /// <param name="toObject">The object to which the value should be set in.</param>
        /// <param name="value">The value.</param>
        /// <returns>
        ///   <c>true</c> if setting value succeeds, <c>false</c> otherwise.
        /// </returns>
        public abstract bool SetValueTo(object toObject, ElementValue value);
    }
}
