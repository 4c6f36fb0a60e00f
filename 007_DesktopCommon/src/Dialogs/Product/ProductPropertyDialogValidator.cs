/*
 * Checks that the product name in a property dialog is filled in, using a map from property
 * definition to rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Property;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property.Model;

namespace Desktop.Common.Dialogs.Product
{
  public class ProductPropertyDialogValidator : IPropertyValidator
  {
    readonly Dictionary<IDisplayablePropertyDefinition, Func<PropertyViewModel, bool>> rules;

    public ProductPropertyDialogValidator(IItemPropertyMapper<Domain.Product> productItemPropertyMapper)
    {
      rules = new Dictionary<IDisplayablePropertyDefinition, Func<PropertyViewModel, bool>>
      {
        {
          productItemPropertyMapper.GetProperty(x => x.Name), model => !string.IsNullOrEmpty((string) model.Value)
        }
      };
    }

    public bool Validate(IEnumerable<PropertyViewModel> properties)
    {
      // Properties without a rule are ignored, so an empty input, or one with no Name row, is
      // valid. A null or empty name fails, and a non-string value throws at the cast.
      return properties.Where(propertyViewModel => rules.ContainsKey(propertyViewModel.Definition)).All(r => rules[r.Definition](r));
    }
  }
}
