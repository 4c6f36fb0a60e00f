/*
 * Splits persisted attribute configurations into category configuration groups, one for each
 * distinct ApplicableTo identifier sequence. Configurations are grouped by a string key built from
 * their identifiers' keys. Each group is then constructed with the current user and the registry
 * persister injected here, and the groups come back in the order their keys first appear.
 */
namespace Torvoza.Galtenix.Addins.Syncing
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Domain;
    using Infrastructure.Extensions;
    using Integration.Concepts;
    using Integration.Concepts.Configurations;

    public class CategoryConfigurationGroupFactory : ICategoryConfigurationGroupFactory
    {
        private readonly IUser currentUser;
        private readonly ICategorySelectionRegistryPersister registryPersister;

        public CategoryConfigurationGroupFactory(IUser currentUser, ICategorySelectionRegistryPersister registryPersister)
        {
            this.currentUser = currentUser;
            this.registryPersister = registryPersister;
        }

        public IEnumerable<ICategoryConfigurationGroup> Build(IEnumerable<IAttributeConfigurationPersisted> allConfigurations)
        {
            var result = new List<ICategoryConfigurationGroup>();
            // The key concatenates identifier keys in sequence order with no separator, so keys
            // "A","B" and "B","A" form different groups. An empty ApplicableTo gives an empty key,
            // so all such configurations share one group.
            var groupedByApplicableTo = allConfigurations.GroupBy(configuration => JoinApplicableTo(configuration.ApplicableTo));
            foreach (var configurationsPerApplicableTo in groupedByApplicableTo)
            {
                // Taken from the first member; the other members share its key but may be separate
                // identifier collections.
                var applicableTo = configurationsPerApplicableTo.First().ApplicableTo;
                var group = new CategoryConfigurationGroup(
                        applicableTo,
                        currentUser,
                        registryPersister,
                        configurationsPerApplicableTo);
                result.Add(group);
            }

            return result;
        }

        private static string JoinApplicableTo(IEnumerable<IIdentifier> identifiers)
        {
            var sb = new StringBuilder();

            identifiers.ForEach(id => sb.Append(id.Key));

            return sb.ToString();
        }
    }
}
