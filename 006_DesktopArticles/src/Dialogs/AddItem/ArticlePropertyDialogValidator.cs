/*
 * Checks the dialog's property rows against a table of rules keyed by property definition. A row
 * is judged only when its Definition matches one of the two keys the mappers return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Property;
using Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property.Model;

namespace Desktop.Articles.Dialogs.AddItem
{
    /// <summary>
    /// Validator for the new-item dialog: an item needs an item level (type group) and a non-empty
    /// name. Properties without a rule pass.
    /// </summary>
    public class ArticlePropertyDialogValidator : IPropertyValidator
    {
        private readonly Dictionary<IDisplayablePropertyDefinition, Func<PropertyViewModel, bool>> rules;

        public ArticlePropertyDialogValidator(IItemPropertyMapper<Article> mapper, IDbItemMapper<Article> itemMapper)
        {
            rules = new Dictionary<IDisplayablePropertyDefinition, Func<PropertyViewModel, bool>>
            {
                {itemMapper.GetRelation<ArticleLevel>(x => x.Level).ForeignKeyDefinition, model => model.Value != null},
                {mapper.GetProperty(x => x.Name), model => !string.IsNullOrEmpty((string) model.Value)},
            };
        }

        /// <summary>
        /// Rows without a rule are dropped first, and All returns true for an empty remainder, so
        /// rows with neither the level nor the name pass. Example: a name of "" makes the whole
        /// result false even when the level is set.
        /// </summary>
        public bool Validate(IEnumerable<PropertyViewModel> properties)
        {
            return properties
                .Where(propertyViewModel => rules.ContainsKey(propertyViewModel.Definition))
                .All(r => rules[r.Definition](r));
        }
    }
}
