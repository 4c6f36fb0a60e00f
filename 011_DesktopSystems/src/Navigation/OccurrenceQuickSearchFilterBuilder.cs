/*
 * Builds the quick-search filter for occurrence navigation and the tooltip that describes it.
 * BuildSearchFilter runs four helpers in a fixed order: articles, occurrences, products, then
 * systems only when the user has read permission on systems. Each helper adds one filter factory
 * per searched property to a shared list, and the list is wrapped in a CompositeDbFilterFactory.
 * When buildToolTip is true, the same helpers also append a section of property labels to the
 * toolTipText field, which the ToolTipText getter builds once and then caches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common;
using Desktop.Common.Search;
using Domain;
using Domain.Services.Filter;
using Frontend.Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;

namespace Desktop.Systems.Navigation
{
    internal class OccurrenceQuickSearchFilterBuilder : IQuickSearchFilterBuilder
    {
        /// <summary>
        /// The Create helpers add to this field while a tooltip is being built. The getter rebuilds
        /// only while it is null or empty, so the text is computed once.
        /// </summary>
        private string toolTipText;
        private readonly IUserPermission userPermission;

        public OccurrenceQuickSearchFilterBuilder(IUserPermission userPermission)
        {
            this.userPermission = userPermission;
        }


        public string ToolTipText
        {
            get
            {
                if (String.IsNullOrEmpty(toolTipText))
                {
                    toolTipText = Languages.Language.GetLang("LANG_QUICK_SEARCH") + ":\n\n";
                    // The returned filter is discarded. This call runs only so the helpers append
                    // their sections, and the search text passed does not affect the labels.
                    BuildSearchFilter("galteNix", true);
                    // Trim removes the trailing blank lines that the product section leaves when
                    // the user cannot read systems, since only the system section omits them.
                    toolTipText = toolTipText.Trim();
                }

                return toolTipText;
            }
        }

        public IFilterFactory BuildSearchFilter(string searchText)
        {
            return BuildSearchFilter(searchText, false);
        }

        public IFilterFactory BuildSearchFilter(string searchText, bool buildToolTip)
        {
            var builder = new FilterFactoryBuilder();

            var filters = new List<IFilterFactory>();

            CreateArticleFilter(searchText, builder, filters, buildToolTip);
            CreateOccurrenceFilter(searchText, builder, filters, buildToolTip);
            CreateProductFilter(searchText, builder, filters, buildToolTip);
            // Without read permission on systems, no system filters are added, leaving 15
            // factories instead of 18 and no system section in the tooltip.
            if (PermissionLevelExtensions.HasReadPermission(userPermission.SystemRights))
            {
                CreateSystemFilter(searchText, builder, filters, buildToolTip);
            }

            // The composite holds every factory in the order the helpers added them, all built
            // from the same search text.
            return new CompositeDbFilterFactory(filters, false);
        }

        private void CreateArticleFilter(string searchText, FilterFactoryBuilder builder, ICollection<IFilterFactory> factories, bool buildToolTip)
        {
            var mapper = LegacyItemPropertyMapperFactory.Create<Article>();

            var propertyDefinitions =
                new[]
                {
                    mapper.GetProperty(a => a.Number),
                    mapper.GetProperty(a => a.Name),
                    mapper.GetProperty(a => a.BimId),
                    mapper.GetProperty(a => a.ClassificationNumber),
                    mapper.GetProperty(a => a.PriceReference)
                }
                .ToList();

            // Each listed property yields its own factory for the search text, so the five article
            // properties add five entries.
            propertyDefinitions
                .Select(prop => builder.CreateDbFilterFactory<Article>(prop, searchText))
                .ForEach(f => factories.Add(f));

            if (buildToolTip)
            {
                var descriptorBuilder = ItemPropertyMapperAttributeDescriptorBuilder.Create<Article>(mapper);
                // Labels come from the attribute descriptors of the same property list, so the
                // tooltip names exactly the searched fields. For example, two properties give
                // "LabelA, LabelB".
                var propNames = string.Join(", ", propertyDefinitions.Select(prop => descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(prop).Label));
                // Each section is the localized heading, a newline, the comma-joined labels, then
                // a blank line before the next section.
                toolTipText += Languages.Language.GetLang("LANG_ARTICLES") + "\n" + propNames + "\n\n";
            }

        }

        private void CreateOccurrenceFilter(string searchText, FilterFactoryBuilder builder, ICollection<IFilterFactory> factories, bool buildToolTip)
        {
            var mapper = LegacyItemPropertyMapperFactory.Create<Occurrence>();

            var propertyDefinitions =
                new[]
                {
                    mapper.GetProperty(occurrence => occurrence.ClassificationNumber),
                    mapper.GetProperty(occurrence => occurrence.Article.Number),
                    mapper.GetProperty(occurrence => occurrence.Article.Name),
                    mapper.GetProperty(occurrence => occurrence.Article.BimId),
                    mapper.GetProperty(occurrence => occurrence.Article.ClassificationNumber)
                };

            // The occurrence's own classification number and its article's fields are all searched
            // directly on Occurrence.
            propertyDefinitions.Select(prop => builder.CreateDbFilterFactory<Occurrence>(prop, searchText))
                               .ForEach(f => factories.Add(f));

            if (buildToolTip)
            {
                var descriptorBuilder = ItemPropertyMapperAttributeDescriptorBuilder.Create<Occurrence>(mapper);
                var propNames = string.Join(", ", propertyDefinitions.Select(prop => descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(prop).Label));
                toolTipText += Languages.Language.GetLang("LANG_OCCURRENCE") + "\n" + propNames + "\n\n";
            }
        }

        private void CreateProductFilter(string searchText, FilterFactoryBuilder builder, ICollection<IFilterFactory> factories, bool buildToolTip)
        {
            var mapper = LegacyItemPropertyMapperFactory.Create<Product>();

            // Manufacturer and supplier names reach into related items, so a product also matches
            // by those names.
            var propertyDefinitions =
                new[]
                {
                    mapper.GetProperty(p => p.Number),
                    mapper.GetProperty(p => p.Name),
                    mapper.GetProperty(p => p.ModelNumber),
                    mapper.GetProperty(p => p.Manufacturer.Name),
                    mapper.GetProperty(p => p.Supplier.Name)
                };

            propertyDefinitions
                .Select(prop => builder.CreateDbFilterFactory<Product>(prop, searchText))
                .ForEach(f => factories.Add(f));

            if (buildToolTip)
            {
                var descriptorBuilder = ItemPropertyMapperAttributeDescriptorBuilder.Create<Product>(mapper);
                var propNames = string.Join(", ", propertyDefinitions.Select(prop => descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(prop).Label));
                toolTipText += Languages.Language.GetLang("LANG_PRODUCTS") + "\n" + propNames + "\n\n";
            }
        }

        private void CreateSystemFilter(string searchText, FilterFactoryBuilder builder, ICollection<IFilterFactory> factories, bool buildToolTip)
        {
            var mapper = LegacyItemPropertyMapperFactory.Create<Domain.System>();

            var propertyDefinitions =
                new[]
                {
                    mapper.GetProperty(s => s.Number),
                    mapper.GetProperty(s => s.Name),
                    mapper.GetProperty(s => s.SystemComponent.ClassificationNumber)
                };

            propertyDefinitions
                .Select(prop => builder.CreateDbFilterFactory<Domain.System>(prop, searchText))
                .ForEach(f => factories.Add(f));

            if (buildToolTip)
            {
                var descriptorBuilder = ItemPropertyMapperAttributeDescriptorBuilder.Create<Domain.System>(mapper);
                var propNames = string.Join(", ", propertyDefinitions.Select(prop => descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(prop).Label));
                // No trailing newlines here, because this is the last section whenever it is
                // added.
                toolTipText += Languages.Language.GetLang("LANG_SYSTEMS") + "\n" + propNames;
            }
        }
    }
}
