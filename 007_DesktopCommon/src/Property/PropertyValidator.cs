using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property.Model;

namespace Desktop.Common.Property
{
    /// <summary>
    /// The validator a create dialog is loaded with: its rules are built from TItem's property
    /// mapper (one check per property); properties without a rule pass, and the dialog's values are
    /// valid when every ruled property passes.
    /// </summary>
    public class PropertyValidator<TItem> : IPropertyValidator
        where TItem : DbParametricItem
    {
        private readonly Dictionary<IDisplayablePropertyDefinition, Func<PropertyViewModel, bool>> rules;

        public PropertyValidator(Func<IItemPropertyMapper<TItem>, Dictionary<IDisplayablePropertyDefinition, Func<PropertyViewModel, bool>>> createRules)
        {
            rules = createRules(ItemPropertyMapperFactory.Create<TItem>());
        }

        public bool Validate(IEnumerable<PropertyViewModel> properties)
        {
            return properties.Where(property => rules.ContainsKey(property.Definition))
                             .All(property => rules[property.Definition](property));
        }
    }
}
