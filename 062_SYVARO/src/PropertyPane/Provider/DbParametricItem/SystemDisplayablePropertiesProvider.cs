/*
 * Builds the property-pane attribute list for a system. The mapper's properties lose the Id and
 * any unlabeled entries, and are then reduced to plain database values. Users with system rights
 * of 4 or more get just that list. Other users also get a system-component picker, one picker for
 * each system classification type, and the remaining non-select properties appended after them.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Notification;
using Domain;
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Icons;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using SYVARO.Systems.Commands;
using Language = Torvoza.Galtenix.Language.Language;

namespace SYVARO.PropertyPane.Provider.DbParametricItem {
    using System = Domain.System;

    public class SystemDisplayablePropertiesProvider : DbParametricItemDisplayablePropertiesProvider<System> {
        private readonly Mediator scope;
        /// <summary>
        /// Uses the shared Mediator instance as the scope for the component and classification
        /// commands.
        /// </summary>
        public SystemDisplayablePropertiesProvider(System forItem) : this(Mediator.Instance, forItem) { }

        public SystemDisplayablePropertiesProvider(Mediator scope, System forItem) : base(forItem, new SqlExecuter()) {
            this.scope = scope;
        }

        public override object Icon => IconManager.GetSystemImage("SystemColor");

        /// <summary>
        /// System rights above 1 make the system read-only.
        /// </summary>
        public override bool IsReadOnly => (int)ProjectBase.CurrentInstance.CurrentUser.SystemRights > 1;

        public override string Label => $"{Language.GetLang("LANG_SYSTEM")}: {Item.Number} - {Item.Name}";

        public override IList<AttributeDefinition> GetAttributesForPropertyPane(ItemPropertyMapper<System> propertyMapper) {

            var properties = propertyMapper.GetAllProperties();
            var idProperty = propertyMapper.GetDbProperty(x => x.Id);
            properties.Remove(idProperty);
            properties = properties.Where(p => !string.IsNullOrEmpty(p.Label)).ToList();
            var dbProperties = properties.Where(a => a is DbValueAttributeDefinition).ToList();

            // Rights of 4 or more return early with only the database values, so these users see
            // no component or classification pickers.
            if ((int)ProjectBase.CurrentInstance.CurrentUser.SystemRights >= 4) {
                return dbProperties;
            }

            dbProperties.Add(DisplayablePropertyBuilder.GetCommandAttribute(x => x.SystemComponent, propertyMapper,
                Language.GetLang("LANG_SYSTEM_COMPONENT"), Language.GetLang("LANG_GENERAL_MARKS"),
                new SetSystemComponentCommand(scope, Item, ProjectBase.CurrentInstance.CurrentUser), p => p.ClassificationNumber));

            var numberGivers = ProjectBase.CurrentInstance.Cache.Items<ClassificationType>().Where(x => x.IsSystemClassification);
            foreach (var numberGiver in numberGivers) {
                // A number-giving type is skipped once the system already has a related component.
                // For example, with a component set, a number-giving type gets no picker, while a
                // plain classification type still gets one.
                if (numberGiver.IsNumberGiving && DbItemMapperManager.GetInstance<System>().GetRelation(x => x.SystemComponent).HasRelatedObjectFor(Item)) {
                    continue;
                }

                // The picker goes under the coding heading for a number-giving type and under
                // classification otherwise. It shows the entry's code and name and uses a command
                // bound to that type.
                var classificationProperty = DisplayablePropertyBuilder.GetCommandAttribute<ClassificationEntry>(numberGiver, propertyMapper,
                    numberGiver.Name, numberGiver.IsNumberGiving ? Language.GetLang("LANG_CODING") : Language.GetLang("LANG_CLASSIFICATION"),
                    new SetSystemClassificationCommand(scope, numberGiver), classification => classification.CodeAndName);
                dbProperties.Add(classificationProperty);
            }

            // Appends every remaining property except select-type definitions, through
            // AddRangeUnique.
            var otherProperties = properties.Where(p => !(p is DbSelectAttributeDefinition)).ToList();
            dbProperties.AddRangeUnique(otherProperties);

            return dbProperties;

        }
    }
}
