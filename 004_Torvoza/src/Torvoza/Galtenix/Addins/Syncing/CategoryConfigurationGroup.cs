/*
 * Groups a set of category identifiers with the attribute configurations that may apply to them,
 * and decides whether an external item's category matches the group. IsMatch ranks the match, and
 * FindMatch then resolves the group's configuration, preferring the selection stored through the
 * registry persister over the option flagged default. The static helper collects every non-None
 * match across several groups. Options narrows all configurations down to those available to the
 * current user, and both the resolution and the registry key built from the group depend on that
 * filtered list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Integration.Concepts;
using Integration.Concepts.Configurations;

namespace Torvoza.Galtenix.Addins.Syncing
{
    public class CategoryConfigurationGroup : ICategoryConfigurationGroup
    {
        private readonly IUser currentUser;
        private readonly ICategorySelectionRegistryPersister registryPersister;

        public CategoryConfigurationGroup(IIdentifierCollection categories, IUser currentUser, ICategorySelectionRegistryPersister registryPersister, IEnumerable<IAttributeConfigurationPersisted> allConfigurations)
        {
            Categories = categories;
            this.currentUser = currentUser;
            this.registryPersister = registryPersister;
            AllConfigurations = allConfigurations;
        }

        public IIdentifierCollection Categories { get; set; }

        public IEnumerable<IAttributeConfigurationPersisted> AllConfigurations { get; private set; }

        public IEnumerable<IAttributeConfigurationPersisted> Options
        {
            get
            {
                // The filter is deferred, so availability is checked against the user again each
                // time Options is enumerated.
                return this.AllConfigurations.Where(c => c.GetIsAvailableToCurrentUser(this.currentUser));
            }
        }

        /// <summary>
        /// Results keep the order of the groups; a group whose category matches but resolves no
        /// configuration is left out, because FindMatch downgrades it to None.
        /// </summary>
        public static IEnumerable<ConfigMatchResult> GetAllAppliccableAttributeConfigsFor(IHaveCategory externalItem,
            IEnumerable<ICategoryConfigurationGroup> groups)
        {
            var results = new List<ConfigMatchResult>();

            foreach (var group in groups)
            {
                var match = group.FindMatch(externalItem);

                if (match.MatchType != ConfigMatchType.None)
                {
                    results.Add(match);
                }
            }

            return results;
        }

        public IAttributeConfigurationPersisted GetCurrentConfigurationIfSubConfig()
        {
           
            // case where someone removes all categories must fallback to default (no sub) config
            if (Categories == null || !Categories.Any())
            {
                return null;
            }

            // The stored selection is looked up even when a default exists; the default is used
            // only when the registry holds no label or a label naming no available option.
            var registrySelection = this.registryPersister.GetRegistrySelection(this);
            var defaultOption = this.Options.FirstOrDefault(c => c.IsDefault);

            return registrySelection ?? defaultOption;
        }

        public Boolean NoConfigAllowed()
        {
            if (Categories != null && Categories.Any())
            {
                // With categories present, choosing no configuration is permitted when no
                // available option is flagged default, and always for an add-on admin.
                return !this.Options.Any(c => c.IsDefault) || this.currentUser.IsAddonAdmin;
            }

            // A group without categories never allows choosing no configuration.
            return false;
        }

        public ConfigMatchResult FindMatch(IHaveCategory externalItem)
        {
            var matchType = this.IsMatch(externalItem);
            var isMatch = matchType != ConfigMatchType.None;
            IAttributeConfigurationPersisted matchingConfig = null;

            if (isMatch)
            {
                matchingConfig = GetCurrentConfigurationIfSubConfig();
                // A category match with nothing resolved (no categories, no stored choice and no
                // default) is reported as None, so callers treat it as no match at all.
                if (matchingConfig == null)
                {
                    matchType = ConfigMatchType.None;
                }
            }

            return new ConfigMatchResult(matchingConfig, matchType);
        }

        /// <summary>
        /// For a sub-category item, an entry holding only PartOne equal to the parent name gives
        /// MatchesParent, and an entry whose two parts equal the parent and the item's category
        /// gives Exact; for a top-level item, only PartOne-only entries equal to CategoryName can
        /// match, and then as Exact. The &lt;= guards let a later entry replace the result only
        /// when the current value is not above the new one in the enum's order, e.g. entries
        /// (Doors) and (Doors, Fire) against item Doors/Fire give MatchesParent and then Exact.
        /// </summary>
        public ConfigMatchType IsMatch(IHaveCategory exteralItem)
        {
            var match = ConfigMatchType.None;

            if (exteralItem.IsCategorySubCategory)
            {
                foreach (var category in Categories)
                {
                    if (string.IsNullOrEmpty(category.PartTwo))
                    {
                        if (exteralItem.ParentCategoryName.Equals(category.PartOne) && match <= ConfigMatchType.MatchesParent)
                        {
                            match = ConfigMatchType.MatchesParent;
                        }
                    }
                    else
                    {
                        if (exteralItem.ParentCategoryName.Equals(category.PartOne) && exteralItem.CategoryName.Equals(category.PartTwo) && match <= ConfigMatchType.Exact)
                        {
                            match = ConfigMatchType.Exact;
                        }
                    }
                }
            }
            else
            {
                foreach (var category in Categories)
                {
                    if (string.IsNullOrEmpty(category.PartTwo) && category.PartOne.Equals(exteralItem.CategoryName) && match <= ConfigMatchType.Exact)
                    {
                        match = ConfigMatchType.Exact;
                    }
                }
            }

            return match;
        }
    }
}
