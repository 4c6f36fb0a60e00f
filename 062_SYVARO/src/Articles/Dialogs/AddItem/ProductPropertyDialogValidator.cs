/*
 * Checks input in the product dialog with one rule: the Name property must be a non-empty string.
 * Validate skips properties whose definition has no rule and returns true when all ruled ones
 * pass, which includes the case where none match. It works the same way as
 * ArticlePropertyDialogValidator with a smaller rule set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property.Model;
using Desktop.Common.Property;
using Infrastructure.Property;

namespace SYVARO.Articles.Dialogs.AddItem
{
    public class ProductPropertyDialogValidator : IPropertyValidator
    {
        private readonly Dictionary<IDisplayablePropertyDefinition, Func<PropertyViewModel, bool>> rules;

        public ProductPropertyDialogValidator(ItemPropertyMapper<Product> mapper, DbItemMapper<Product> itemMapper)
        {
            rules = new Dictionary<IDisplayablePropertyDefinition, Func<PropertyViewModel, bool>>
                      {
                          {mapper.GetProperty(x => x.Name), model => !string.IsNullOrEmpty((string) model.Value)},
                      };
        }

        public bool Validate(IEnumerable<PropertyViewModel> properties)
        {
            return properties
                .Where(propertyViewModel => rules.ContainsKey(propertyViewModel.Definition))
                .All(r => rules[r.Definition](r));
        }
    }
}
