/*
 * Turns persisted attribute configurations into category-group view models. The group factory does
 * the partitioning, and each resulting group is wrapped together with the persister, the
 * selection-option factory and the current user held here. The same collaborators are passed to
 * every group, so all groups save through one persister and choose their button captions from one
 * user.
 */
using System.Collections.Generic;
using Domain;
using Infrastructure.Framework.Execution;
using Integration.Concepts.Configurations;
using Torvoza.Galtenix.Addins.Syncing;

namespace Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration
{
    [Singleton]
    public class AttributeConfigurationGrouper : IAttributeConfigurationGrouper
    {
        private readonly ICategoryConfigurationGroupFactory groupFactory;
        private readonly IAttributeConfigurationSelectionOptionFactory selectionOptionFactory;
        private readonly IUser currentUser;
        private readonly IAttributeConfigurationPersister configurationPersister;

        public AttributeConfigurationGrouper(ICategoryConfigurationGroupFactory groupFactory,
                                             IAttributeConfigurationSelectionOptionFactory selectionOptionFactory,
                                             IUser currentUser,
                                             IAttributeConfigurationPersister configurationPersister)
        {
            this.groupFactory = groupFactory;
            this.selectionOptionFactory = selectionOptionFactory;
            this.currentUser = currentUser;
            this.configurationPersister = configurationPersister;
        }

        public IEnumerable<AttributeConfigurationCategoryGroup> CreateGroups(IEnumerable<IAttributeConfigurationPersisted> attributeConfigurations)
        {

            var groups = new List<AttributeConfigurationCategoryGroup>();

            // Splitting configurations into category groups is left entirely to the group factory;
            // when it yields no groups the returned list is empty.
            var configGroups = groupFactory.Build(attributeConfigurations);

            foreach (var configGroup in configGroups)
            {
                // Each group's constructor builds its own option list and initial selection
                // straight away, so the groups are ready to bind once this loop has finished.
                var group = new AttributeConfigurationCategoryGroup(configGroup, configurationPersister, selectionOptionFactory, currentUser);
               
                groups.Add(group);
            }

            return groups;
        }
    }
}
