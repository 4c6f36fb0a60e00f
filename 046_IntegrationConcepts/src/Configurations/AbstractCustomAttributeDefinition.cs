/*
 * Base for custom external attributes whose read and write logic lives in subclasses; it forwards
 * id, label and group to the common base and fixes read-only status at construction.
 */
using Infrastructure.Syntax;
using Integration.Concepts.Model;

namespace Integration.Concepts.Configurations
{
    public abstract class AbstractCustomAttributeDefinition : ExternalAttributeDefinitionCommon, IExternalCustomAttributeDefinition
    {
        public abstract ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType);

        public abstract bool SetValueTo(object toObject, ElementValue value);

        protected AbstractCustomAttributeDefinition(string stringId, string label, string groupLabel, bool readOnly)
            : base(stringId, label, groupLabel)
        {
            IsReadOnly = readOnly;
        }

        /// <summary>
        /// Appends " (?)" only when a description exists. For example, label "Width" with a
        /// description gives "Width (?)"; without one it stays "Width".
        /// </summary>
        public override string LabelToolTipHint
        {
            get
            {
                var toolTipHint = string.Empty;
                if (!string.IsNullOrEmpty(LabelDescription))
                {
                    toolTipHint = " (?)";
                }
                return Label + toolTipHint;
            }
        }

        /// <summary>
        /// Convenience overload that reads a value with no requested value type.
        /// </summary>
        public ElementValue GetValueFrom(object fromObject)
        {
            return GetValueFrom(fromObject, Maybe<IGetElementValueRequestType>.Nothing);
        }
    }
}
