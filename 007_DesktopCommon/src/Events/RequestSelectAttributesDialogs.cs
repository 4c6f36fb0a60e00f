/*
 * Inputs are get-only and set once by the constructor. Only the result properties have setters, so
 * a listener can fill them in while the rest of the request stays unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Frontend.Controls.WPF.AttributePicker;
using Infrastructure.ORM.AvailabilityRules;
using Infrastructure.ORM.Attribute;

namespace Desktop.Common.Events
{
    /// <summary>
    /// Asks for the attribute picker of an entity type. The listener shows it before Publish
    /// returns and, when the user confirms, sets WasDialogClosedSuccessfully and SelectedAttributes.
    /// </summary>
    public sealed class RequestSelectMultipleAttributesDialog
    {
        public RequestSelectMultipleAttributesDialog(Type forType, IEnumerable<IIncludedAttribute> alreadyUsedAttributes,
            Func<IAttributeDescriptor, bool> availableAttributesFilter, string dialogTitle, IHierarchyAvailabilityRuleProvider ruleProvider)
        {
            ForType = forType;
            // A null list becomes an empty sequence, so the picker can enumerate it without a null
            // check; the filter, title and rule provider are kept as given, null included.
            AlreadyUsedAttributes = alreadyUsedAttributes ?? Enumerable.Empty<IIncludedAttribute>();
            AvailableAttributesFilter = availableAttributesFilter;
            DialogTitle = dialogTitle;
            RuleProvider = ruleProvider;
            // Starts empty rather than null, so a cancelled dialog leaves an empty selection to
            // read.
            SelectedAttributes = Enumerable.Empty<IAttributeDescriptor>();
        }

        public Type ForType { get; }
        public IEnumerable<IIncludedAttribute> AlreadyUsedAttributes { get; }
        public Func<IAttributeDescriptor, bool> AvailableAttributesFilter { get; }
        public string DialogTitle { get; }
        public IHierarchyAvailabilityRuleProvider RuleProvider { get; }

        /// <summary>
        /// Stays false unless the listener sets it; check it before using SelectedAttributes.
        /// </summary>
        public bool WasDialogClosedSuccessfully { get; set; }
        public IEnumerable<IAttributeDescriptor> SelectedAttributes { get; set; }
    }

    /// <summary>
    /// Asks for the single attribute picker of an entity type; the result as for
    /// RequestSelectMultipleAttributesDialog, in SelectedAttribute.
    /// </summary>
    public sealed class RequestSelectSingleAttributeDialog
    {
        /// <summary>
        /// The rule provider is optional here, whereas the multiple picker takes it as a required
        /// argument.
        /// </summary>
        public RequestSelectSingleAttributeDialog(Type forType, Func<IAttributeDescriptor, bool> availableAttributesFilter, string dialogTitle,
            IHierarchyAvailabilityRuleProvider ruleProvider = null)
        {
            ForType = forType;
            AvailableAttributesFilter = availableAttributesFilter;
            DialogTitle = dialogTitle;
            RuleProvider = ruleProvider;
        }

        public Type ForType { get; }
        public Func<IAttributeDescriptor, bool> AvailableAttributesFilter { get; }
        public string DialogTitle { get; }
        public IHierarchyAvailabilityRuleProvider RuleProvider { get; }

        public bool WasDialogClosedSuccessfully { get; set; }
        /// <summary>
        /// Stays null unless the listener sets it, e.g. after a cancelled dialog.
        /// </summary>
        public IAttributeDescriptor SelectedAttribute { get; set; }
    }
}
