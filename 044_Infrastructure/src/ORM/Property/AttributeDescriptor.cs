/*
 * Builds display labels for an ORM attribute definition from a given label, an optional long
 * label, a prefix, a parent context and a postfix, and exposes the definition's identifiers. The
 * constructor stores these parts and computes Label once. After that, only SetLabelPostFix and
 * UseExtendedLabel recompute it, so Label is a cached value. ExtendedLabel,
 * ExtendedLabelNoGroupContext and LabelHelpText are rebuilt on every read by GetLabelHelpText. It
 * puts a help-text context in front of the unprefixed label and, for a DynGui field with an empty
 * label, appends a data-type label.
 */
using System;
using Infrastructure.DynGUI;
using Infrastructure.ORM.Attribute;
using Infrastructure.Property.Model;

namespace Infrastructure.ORM.Property
{
    using System.Diagnostics;

    [DebuggerDisplay("StringId: {this.StringId}, PublicId: {this.PublicId}, - {this.Label}")]
    public class AttributeDescriptor : IAttributeDescriptor, ICompactAttributeDescriptor
    {
        private readonly string givenAttributeLongLabel;

        private readonly string givenAttributeLabel;

        private readonly string labelPrefix;

        private readonly string parentContext;

        private readonly string labelHelpTextPrefix;

        /// <summary>
        /// Decides whether GetLabel adds labelPrefix when Label is recomputed. It is set by the
        /// constructor and replaced by UseExtendedLabel.
        /// </summary>
        private bool useLabelPrefix = false;

        /// <summary>
        /// Appended after a space by GetLabel. An empty value appends nothing.
        /// </summary>
        private string labelPostfix = string.Empty; 

        public AttributeDescriptor(
                AttributeDefinition definition,
                Type forType,
                string attributeGroupName,
                string givenAttributeLabel,
                string givenAttributeLongLabel,
                string labelPrefix,
                bool includeLabelPrefix,
                string parentContext,
                string labelHelpTextPrefix)
        {
            this.givenAttributeLabel = givenAttributeLabel;
            this.givenAttributeLongLabel = givenAttributeLongLabel;
            this.labelPrefix = labelPrefix;
            this.parentContext = parentContext;
            this.labelHelpTextPrefix = labelHelpTextPrefix;
            this.useLabelPrefix = includeLabelPrefix;

            Attribute = definition;
            DisplayableProperty = definition.AsDisplayableAttributeDefinition();
            ForType = forType;
            // A null group name becomes empty, so GetHelpTextContext can compare it and
            // concatenate it without null checks.
            GroupName = attributeGroupName ?? string.Empty;
            // Label is computed here from the fields set above and is not refreshed when other
            // properties are read.
            Label = GetLabel(this.useLabelPrefix);
        }

        /// <summary>
        /// The context name in which this attribute is part of.
        /// </summary>
        public string GroupName { get; }

        /// <summary>
        /// Returns the most reduced form of a label (without long label, without group context)
        /// </summary>
        public string Label { get; private set; }

        /// <summary>
        /// LabelHelpText without groupName as context
        /// </summary>
        public string ExtendedLabelNoGroupContext => GetLabelHelpText(false);

        /// <summary>
        /// LabelHelpText
        /// </summary>
        public string ExtendedLabel => GetLabelHelpText(true);

        /// <summary>
        /// LabelHelpText
        /// </summary>
        public string LabelHelpText => GetLabelHelpText(true);

        /// <summary>
        /// The identifier without any information except the attribute identifier
        /// </summary>
        public string StringId => this.Attribute.StringId;

        /// <summary>
        /// The identifier without any information except the attribute identifier
        /// </summary>
        public string PublicId => this.Attribute.PublicId;

        /// <summary>
        /// The original attribute definition of this attribute.
        /// </summary>
        public AttributeDefinition Attribute { get; }

        /// <summary>
        /// The underlying DisplayableProperty definition for this attribute.
        /// </summary>
        public IDisplayablePropertyDefinition DisplayableProperty { get; }

        /// <summary>
        /// Type which is mapping this attribute definition.
        /// </summary>
        public Type ForType { get; }

        /// <summary>
        /// Recomputes Label as the plain label with the current prefix setting. After
        /// UseExtendedLabel(true), this replaces the extended label with GetLabel(true). A null or
        /// empty postfix drops any earlier postfix.
        /// </summary>
        public void SetLabelPostFix(string postFix)
        {
            this.labelPostfix = postFix;
            Label = GetLabel(this.useLabelPrefix);
        }

        /// <summary>
        /// True makes Label the extended help-text label and turns on the prefix flag for later
        /// SetLabelPostFix calls. False turns the prefix off and recomputes the plain label.
        /// ExtendedLabel itself always uses GetLabel(false), so the flag does not change it.
        /// </summary>
        public void UseExtendedLabel(bool value)
        {
            useLabelPrefix = value;
            var isExtended = value;
            Label = isExtended ? ExtendedLabel : GetLabel(this.useLabelPrefix);
        }

        /// <summary>
        /// Composes "parentContext: labelPrefix: label postfix", dropping each empty part. Example:
        /// long label empty, label "Width", prefix "Frame", prefix included, context "Door",
        /// postfix "(mm)" gives "Door: Frame: Width (mm)".
        /// </summary>
        private string GetLabel(bool includeLabelPrefixInLabel)
        {
            // A non-empty long label always wins. Otherwise the short label is used, even if it is
            // null or empty.
            var labelToUse = string.IsNullOrEmpty(givenAttributeLongLabel) ? givenAttributeLabel : givenAttributeLongLabel;

            // The prefix is skipped when it equals the chosen label, so a label never reads "X:
            // X".
            if (!string.IsNullOrEmpty(labelPrefix) && includeLabelPrefixInLabel && labelPrefix != labelToUse)
            {
                labelToUse = labelPrefix + ": " + labelToUse;
            }

            if (!string.IsNullOrEmpty(this.parentContext))
            {
                labelToUse = this.parentContext + ": " + labelToUse;
            }

            if (!string.IsNullOrEmpty(this.labelPostfix))
            {
                labelToUse = labelToUse + " " + this.labelPostfix;
            }

            return labelToUse;
        }

        /// <summary>
        /// The group name is only offered when the attribute has no DynGui field definition. The
        /// base label is always built without labelPrefix, because the help-text context takes its
        /// place.
        /// </summary>
        private string GetLabelHelpText(bool includeGroupName)
        {
            var dynFieldDefinition = GetDynGuiFieldDefIfAny();


            var helpText = GetHelpTextContext((dynFieldDefinition == null) && includeGroupName);
            // A whitespace-only context is dropped rather than producing a leading ": ".
            var labelPrefix = string.IsNullOrWhiteSpace(helpText) ? string.Empty : (helpText + ": ");
            var extendedLabel = labelPrefix + GetLabel(false);

            // For a DynGui field with no label of its own, a data-type label from
            // FieldDataTypeHelper is appended after " - ".
            if (dynFieldDefinition != null &&
                string.IsNullOrEmpty(dynFieldDefinition.Label))
            {
                extendedLabel += " - " + FieldDataTypeHelper.GetFieldDataTypeLabelToAppend(dynFieldDefinition.Type);
            }

            return extendedLabel;
        }

        /// <summary>
        /// Starts from labelHelpTextPrefix and puts the group name in front, unless the context
        /// already equals it or starts with "GroupName:". Example: prefix "Size" with group "Frame"
        /// gives "Frame: Size", while prefix "Frame: Size" stays unchanged.
        /// </summary>
        private string GetHelpTextContext(bool includeGroupName)
        {
            var context = string.Empty;
            if (!string.IsNullOrEmpty(this.labelHelpTextPrefix))
            {
                context = this.labelHelpTextPrefix;
            }

            if ((context != GroupName) && !context.StartsWith(GroupName + ":", StringComparison.Ordinal) && includeGroupName)
            {
                if (string.IsNullOrEmpty(context))
                {
                    context = GroupName;
                }
                else
                {
                    context = GroupName + ": " + context;
                }
            }
            return context;
        }

        /// <summary>
        /// GetLabelHelpText treats a null result as meaning the attribute has no DynGui field
        /// definition.
        /// </summary>
        private IFieldDefinition GetDynGuiFieldDefIfAny()
        {
            return this.Attribute.AsDynGui();
        }
    }
}
