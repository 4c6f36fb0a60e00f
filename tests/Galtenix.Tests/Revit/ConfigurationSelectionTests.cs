/*
 * Checks how SingleSyncAttributeConfigurationSelection splits a list of configurations. The one
 * with no ApplicableTo identifiers becomes BaseConfig and the others become category overrides.
 * GetBestOverrideFor then picks the most specific match for a category. Category is a minimal
 * IHaveCategory whose sub-category flag follows from ParentCategoryName being set.
 */
using System.Collections.Generic;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Torvoza.Galtenix.Addins.Syncing;
using Xunit;

namespace Galtenix.Tests.Revit
{
    // The configurations a user picks for one sync split into one base configuration and
    // category overrides; each element is synced with the best override for its category.
    public class ConfigurationSelectionTests
    {
        private class Category : IHaveCategory
        {
            public string Type => "Family";
            public bool IsCategorySubCategory => ParentCategoryName != null;
            public string CategoryName { get; set; }
            public string ParentCategoryName { get; set; }
            public int CategoryId => 0;
        }

        /// <summary>
        /// With no identifiers the configuration is not limited to any category, which is what
        /// makes it the base.
        /// </summary>
        private static AttributeConfiguration Config(params IIdentifier[] applicableTo)
        {
            return new AttributeConfiguration { ApplicableTo = new IdentifierCollection(new List<IIdentifier>(applicableTo)) };
        }

        [Fact]
        public void A_sub_category_override_wins_over_a_category_override_and_the_base_is_the_unlimited_one()
        {
            var baseConfig = Config();
            var furniture = Config(new StringIdentifier("Furniture"));
            var chairs = Config(new StringIdentifier("Furniture", "Chairs"));
            // The base is passed in the middle of the list, so the split does not rely on list
            // order.
            var selection = new SingleSyncAttributeConfigurationSelection(new IAttributeConfigurationPersisted[] { furniture, baseConfig, chairs });

            Assert.Same(baseConfig, selection.BaseConfig);
            Assert.True(selection.HasBaseConfigOverride);
            Assert.True(selection.HasCategoryConfigOverride);
            Assert.Same(chairs, selection.GetBestOverrideFor(new Category { ParentCategoryName = "Furniture", CategoryName = "Chairs" }));
            Assert.Same(furniture, selection.GetBestOverrideFor(new Category { ParentCategoryName = "Furniture", CategoryName = "Tables" }));
            // "Doors" has no parent and matches no identifier, so GetBestOverrideFor returns null.
            Assert.Null(selection.GetBestOverrideFor(new Category { CategoryName = "Doors" }));
        }
    }
}
