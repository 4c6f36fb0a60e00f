/*
 * Builds the quick search filter: for one search text it makes one filter factory per listed
 * property of articles, occurrences, products and, with read rights, systems. The factories are
 * joined in a composite whose AND flag is false, so a match on any property is enough. The same
 * pass can also append a labelled section per entity type to toolTipText. ToolTipText fills that
 * text lazily by running the build once with a fixed search text and discarding the filter.
 */
namespace Desktop.Common.Filter.ViewModels
{
	using System.Collections.Generic;
	using System.Linq;

	using Desktop.Common.Search;

	using Domain;
	using Domain.Services.Filter;

	using Infrastructure.Extensions;
	using Infrastructure.ORM;
	using Infrastructure.ORM.Attribute;
	using Infrastructure.ORM.Property;
	using Infrastructure.ORM.Property.Mapper;

	using Language = Torvoza.Galtenix.Language.Language;

	public class CompositeQuickSearchFilterBuilder : IQuickSearchFilterBuilder
	{
		private readonly IUserPermission userPermission;

		private string toolTipText;

		public CompositeQuickSearchFilterBuilder(IUserPermission userPermission)
		{
			this.userPermission = userPermission;
		}

		public string ToolTipText
		{
			get
			{
				// The header makes the text non-empty, so it is built once per instance, using the
				// permissions in effect at that first read.
				if (string.IsNullOrEmpty(this.toolTipText))
				{
					this.toolTipText = string.Format("{0}:\n\n", Language.GetLang("LANG_QUICK_SEARCH"));
					// Only the side effect on toolTipText matters here; the returned factory and
					// the search text are unused.
					this.BuildSearchFilter("galteNix", true);
				}

				return this.toolTipText;
			}
		}

		public IFilterFactory BuildSearchFilter(string searchText)
		{
			return this.BuildSearchFilter(searchText, false);
		}

		public IFilterFactory BuildSearchFilter(string searchText, bool buildToolTip)
		{
			var builder = new FilterFactoryBuilder();
			var factories = new List<IFilterFactory>();

			this.CreateArticleFilter(searchText, builder, factories, buildToolTip);
			this.CreateOccurrenceFilter(searchText, builder, factories, buildToolTip);
			this.CreateProductFilter(searchText, builder, factories, buildToolTip);
			// System properties are searched only for a user with read rights on systems.
			if (this.userPermission.SystemRights.HasReadPermission())
			{
				this.CreateSystemFilter(searchText, builder, factories, buildToolTip);
			}

			// The false flag is the composite's AND setting, so the sub-factories are OR-combined.
			// With read rights this gives 5 + 1 + 5 + 3 = 14 sub-factories, otherwise 11.
			return new CompositeDbFilterFactory(factories, false);
		}

		private void CreateArticleFilter(string searchText, FilterFactoryBuilder builder, ICollection<IFilterFactory> factories, bool buildToolTip)
		{
			var mapper = ItemPropertyMapperFactory.Create<Domain.Article>();
			var attributes = new[]
									{ 
										mapper.GetProperty(a => a.Number), 
										mapper.GetProperty(a => a.Name),
										mapper.GetProperty(a => a.BimId), 
										mapper.GetProperty(a => a.ClassificationNumber),
										mapper.GetProperty(a => a.PriceReference)
									};

			// Select is lazy; ForEach enumerates it and adds one factory per property, five for
			// articles.
			attributes.Select(prop => builder.CreateDbFilterFactory<Domain.Article>(prop, searchText)).ForEach(f => factories.Add(f));

			if (buildToolTip)
			{
				var descriptorBuilder = new ItemPropertyMapperAttributeDescriptorBuilder(mapper);
				// Each section is the localized entity heading on one line, then the property
				// labels joined by commas, then a blank line.
				this.toolTipText += string.Format(
										"{0}\n{1}\n\n", 
										Language.GetLang("LANG_ARTICLES"), 
										string.Join(", ", attributes.Select(prop => descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(prop).Label)));
			}
		}

		private void CreateOccurrenceFilter(string searchText, FilterFactoryBuilder builder, ICollection<IFilterFactory> factories, bool buildToolTip)
		{
			var mapper = ItemPropertyMapperFactory.Create<Domain.Occurrence>();
			var attributes = new[]
						{ 
							mapper.GetProperty(o => o.ClassificationNumber)
						};

			attributes.Select(prop => builder.CreateDbFilterFactory<Domain.Occurrence>(prop, searchText)).ForEach(f => factories.Add(f));

			if (buildToolTip)
			{
				var descriptorBuilder = new ItemPropertyMapperAttributeDescriptorBuilder(mapper);
				this.toolTipText += string.Format(
										"{0}\n{1}\n\n", 
										Language.GetLang("LANG_OCCURRENCES"), 
										string.Join(", ", attributes.Select(prop => descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(prop).Label)));
			}
		}

		private void CreateProductFilter(string searchText, FilterFactoryBuilder builder, ICollection<IFilterFactory> factories, bool buildToolTip)
		{
			var mapper = ItemPropertyMapperFactory.Create<Domain.Product>();
			var attributes = new[]
							{ 
								mapper.GetProperty(p => p.Number),
								mapper.GetProperty(p => p.Name),
								mapper.GetProperty(p => p.ModelNumber),
								mapper.GetProperty(p => p.Manufacturer.Name),
								mapper.GetProperty(p => p.Supplier.Name),
							};

			attributes.Select(prop => builder.CreateDbFilterFactory<Domain.Product>(prop, searchText)).ForEach(f => factories.Add(f));

			if (buildToolTip)
			{
				var descriptorBuilder = new ItemPropertyMapperAttributeDescriptorBuilder(mapper);
				this.toolTipText += string.Format(
										"{0}\n{1}\n\n", 
										Language.GetLang("LANG_PRODUCTS"), 
										string.Join(", ", attributes.Select(prop => descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(prop).Label)));
			}
		}

		private void CreateSystemFilter(string searchText, FilterFactoryBuilder builder, ICollection<IFilterFactory> factories, bool buildToolTip)
		{
			var mapper = ItemPropertyMapperFactory.Create<Domain.System>();
			var attributes = new[]
							{ 
								mapper.GetProperty(s => s.Number), 
								mapper.GetProperty(s => s.Name),
								mapper.GetProperty(s => s.SystemComponent.ClassificationNumber)
							};

			attributes.Select(prop => builder.CreateDbFilterFactory<Domain.System>(prop, searchText)).ForEach(f => factories.Add(f));

			if (buildToolTip)
			{
				var descriptorBuilder = new ItemPropertyMapperAttributeDescriptorBuilder(mapper);
				// The systems section is written last and so has no trailing blank line; without
				// system rights the text ends after the products section.
				this.toolTipText += string.Format(
										"{0}\n{1}", 
										Language.GetLang("LANG_SYSTEMS"), 
										string.Join(", ", attributes.Select(prop => descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(prop).Label)));
			}
		}
	}
}
