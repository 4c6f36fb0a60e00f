/*
 * Checks input in the new-article dialog with two rules: the foreign key of the Level relation
 * must have a value, and Name must be a non-empty string. Validate looks only at properties whose
 * definition has a rule and returns true when every one of them passes. A list that is empty, or
 * that holds no ruled properties, is therefore valid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property.Model;
using Desktop.Common.Property;
using Domain;
using Infrastructure.Property;

namespace SYVARO.Articles.Dialogs.AddItem
{
    public class ArticlePropertyDialogValidator : IPropertyValidator
    {
        private readonly Dictionary<IDisplayablePropertyDefinition, Func<PropertyViewModel, bool>> rules;

        public ArticlePropertyDialogValidator(ItemPropertyMapper<Article> mapper, DbItemMapper<Article> itemMapper)
        {
            rules = new Dictionary<IDisplayablePropertyDefinition, Func<PropertyViewModel, bool>>
                      {
                          {itemMapper.GetRelation(x => x.Level).ForeignKeyDefinition, model => model.Value != null},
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
