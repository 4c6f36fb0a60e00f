/*
 * Tells the attribute picker when to force an attribute read-only because it is an import
 * attribute. It returns only Yes or UseAttributeDefinitionValue, so it can lock an attribute but
 * never makes an attribute editable against its definition.
 */
using Domain.CompositeAttributes;
using Frontend.Controls.WPF.AttributePicker;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Integration.Concepts.Syncing;
using System.ComponentModel;

namespace Torvoza.Galtenix.ViewModel
{

    public class ImportDependentReadOnlyRuleProvider: IReadOnlyRuleProvider
    {
        private readonly IConfigurationAttributeDefinitionManager attributeDefinitionManager;

        public ImportDependentReadOnlyRuleProvider(IConfigurationAttributeDefinitionManager attributeDefinitionManager)
        {
            this.attributeDefinitionManager = attributeDefinitionManager;
        }

        public IsReadOnlyOverride IsReadOnly(IAttributeDefinition definition)
        {
            var attributeDefinition = definition as AttributeDefinition;
            var result = false;
            // A null definition (or one that is no ORM attribute definition) is never read-only.
            if (attributeDefinition != null)
            {
                // Both conditions are needed: the manager must report an import attribute, and the
                // attribute must not be composite. A composite attribute keeps its definition's
                // own setting even when an import attribute exists. GetImportAttribute is called
                // only for a non-null ORM definition.
                result = attributeDefinitionManager.GetImportAttribute(attributeDefinition).HasValue && !attributeDefinition.IsComposite();
            }
            if (!result) return IsReadOnlyOverride.UseAttributeDefinitionValue;

            return IsReadOnlyOverride.Yes;
        }
    }
}
