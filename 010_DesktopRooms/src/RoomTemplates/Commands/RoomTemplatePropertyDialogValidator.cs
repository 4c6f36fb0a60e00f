/*
 * Validates the room template property dialog: Name must be non-empty, and ProgramArea must
 * convert to a decimal of zero or more.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.ORM.Internal;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property.Model;
using Desktop.Common.Property;

namespace Desktop.Rooms.RoomTemplates.Commands
{
    public class RoomTemplatePropertyDialogValidator : IPropertyValidator
    {
        private readonly Dictionary<IDisplayablePropertyDefinition, Func<PropertyViewModel, bool>> rules;

        public RoomTemplatePropertyDialogValidator(IItemPropertyMapper<RoomTemplate> mapper)
        {
            rules = new Dictionary<IDisplayablePropertyDefinition, Func<PropertyViewModel, bool>>
            {
                {mapper.GetProperty(x => x.Name), model => !string.IsNullOrEmpty((string) model.Value)},
                {mapper.GetProperty(x => x.ProgramArea), model => Convert.ToDecimal(model.Value) >= 0}
            };
        }

        /// <summary>
        /// Properties without a rule pass, and an empty sequence validates as true. A ProgramArea
        /// of "5" passes and "-1" fails. A null ProgramArea converts to 0 and passes. A Name of
        /// null or "" fails.
        /// </summary>
        public bool Validate(IEnumerable<PropertyViewModel> properties)
        {
            return properties.Where(propertyViewModel => rules.ContainsKey(propertyViewModel.Definition))
                             .All(r => rules[r.Definition](r));
        }
    }
}
