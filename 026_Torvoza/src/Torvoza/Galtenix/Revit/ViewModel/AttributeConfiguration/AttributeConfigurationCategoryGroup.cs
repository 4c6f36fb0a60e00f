/*
 * Wraps one group of categories that share attribute configurations as a bindable view-model row,
 * holding the choices offered for that group and the one currently picked. The constructor builds
 * the option list in a fixed order: an optional empty "none" entry, then the entries produced by
 * the selection-option factory. It also picks the starting selection from the group's current
 * configuration. Changing the category identifiers rewrites ApplicableTo on every configured
 * option, saves each one through the persister, and refreshes the derived labels.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Languages;
using Frontend.WPF.ViewModel;
using Torvoza.Galtenix.Addins.Syncing;

namespace Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration
{
    using Language = Languages.Language;
    public class AttributeConfigurationCategoryGroup : ViewModelBase, IAttributeConfigurationCategoryGroup
    {
        private readonly ICategoryConfigurationGroup categoryConfigurationGroup;
        private readonly IAttributeConfigurationPersister configurationPersister;
        private AttributeConfigurationSelectionOption currentSelectionOption;
        private bool isLast;
        private readonly IList<AttributeConfigurationSelectionOption> options = new List<AttributeConfigurationSelectionOption>();

        public AttributeConfigurationCategoryGroup(ICategoryConfigurationGroup categoryConfigurationGroup, IAttributeConfigurationPersister configurationPersister, IAttributeConfigurationSelectionOptionFactory factory, Domain.IUser currentUser)
        {
            this.categoryConfigurationGroup = categoryConfigurationGroup;
            this.configurationPersister = configurationPersister;

            AttributeConfigurationSelectionOption noneConfiguration = null;
            // The empty entry is added only when the group permits having no configuration, so it
            // is always first in the list; otherwise noneConfiguration stays null.
            if (categoryConfigurationGroup.NoConfigAllowed())
            {
                noneConfiguration = new AttributeConfigurationSelectionOption(string.Empty, true, false);
                options.Add(noneConfiguration);
            }

            List<AttributeConfigurationSelectionOption> attributeConfigurations = factory.CreateFromConfigs(categoryConfigurationGroup.Options);

            // Only selectable entries whose configuration equals the group's current one are
            // matched; with no match the selection falls back to the empty entry, which is null
            // when that entry was never created.
            CurrentSelectionOption =
                attributeConfigurations.FirstOrDefault(c => c.IsSelectable && c.Configuration.Equals(categoryConfigurationGroup.GetCurrentConfigurationIfSubConfig())) ??
                noneConfiguration;

            options.AddRangeUnique(attributeConfigurations);

            // Add-on admins see the edit caption and everyone else the view caption; both sub
            // buttons share the same text.
            var edit = currentUser.IsAddonAdmin ? Language.GetLang("LANG_EDIT") : Language.GetLang("LANG_VIEW");
            EditSubOccurenceButtonTitle = edit;
            EditSubArticleButtonTitle = edit;
        }

        public string EditSubArticleButtonTitle { get; set; }
        public string EditSubOccurenceButtonTitle { get; set; }


        public ICategoryConfigurationGroup CategoryConfigurationGroup { get { return categoryConfigurationGroup; } }

        public string Label
        {
            get
            {
                // Each category contributes PartOne, or "PartOne - PartTwo" when PartTwo is
                // non-empty, so ("Walls", "") and ("Doors", "Interior") give "Walls, Doors -
                // Interior".
                string label = string.Join(", ",
                                           categoryConfigurationGroup.Categories.Select(
                                               id =>
                                               string.IsNullOrEmpty(id.PartTwo) ? id.PartOne : id.PartOne + " - " + id.PartTwo));

                return label;
            }
        }

        public string ShortLabel
        {
            get { return Label.Truncate(30, "..."); }
        }

        public IIdentifierCollection CategoryIdentifiers
        {
            get { return categoryConfigurationGroup.Categories; }
            set
            {
                categoryConfigurationGroup.Categories = value;

                // Entries whose Configuration is null are skipped, and each remaining
                // configuration is saved right after its ApplicableTo is changed.
                Options.Where(c => c.Configuration != null)
                       .ForEach(option =>
                       {
                           option.Configuration.ApplicableTo = value;
                           configurationPersister.Save(option.Configuration);
                       });
                // Label and ShortLabel are computed from the categories, so they are re-announced
                // after the categories change.
                Notify(() => Label);
                Notify(() => ShortLabel);
            }
        }

        public IEnumerable<AttributeConfigurationSelectionOption> Options { get { return options; } }

        public bool IsLast
        {
            get { return isLast; }
            set
            {
                isLast = value;
                Notify("IsLast");
            }
        }

        public AttributeConfigurationSelectionOption CurrentSelectionOption
        {
            get { return currentSelectionOption; }
            set
            {
                // Assigning the same instance again returns early, so bindings are not notified
                // when nothing changed.
                if (currentSelectionOption == value) return;
                currentSelectionOption = value;
                Notify("CurrentSelectionOption");
            }
        }

        public void AddAttributeConfiguration(IAttributeConfigurationPersisted attributeConfiguration)
        {
            // The plain list raises no change notification, so bindings to Options do not see this
            // addition on their own.
            options.Add(new AttributeConfigurationSelectionOption(attributeConfiguration));
        }
    }
}
