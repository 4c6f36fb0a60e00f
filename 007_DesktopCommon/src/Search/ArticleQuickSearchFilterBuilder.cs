/*
 * Builds a quick search over articles that matches one text against five article properties:
 * number, name, BIM id, classification number and price reference. The tooltip lists the labels of
 * the same five properties, one per line, so the user sees which fields are searched. Both members
 * name the same properties in the same order, so a property added to or removed from the search
 * should change both. The tooltip reads labels through DbItemMapperManager, while the filter gets
 * its properties from ItemPropertyMapperFactory.
 */
using System.Collections.Generic;
using Domain;
using Domain.Services.Filter;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;

namespace Desktop.Common.Search
{
    public class ArticleQuickSearchFilterBuilder : IQuickSearchFilterBuilder
    {
        /// <summary>
        /// Cached tooltip text; it stays null until the first read of ToolTipText, which builds it
        /// once and keeps it.
        /// </summary>
        private string tooltipText;

        public string ToolTipText
        {
            get
            {
                if (tooltipText == null)
                {
                    var propertyMapper = DbItemMapperManager.GetInstance<Article>();

                    // Joins the five labels with newlines; labels A, B, C, D and E give
                    // "A\nB\nC\nD\nE".
                    tooltipText = 
                        string.Format
                            ("{0}" +
                            "\n{1}" +
                            "\n{2}" +
                            "\n{3}" +
                            "\n{4}", 
                             propertyMapper.GetProperty<string>(x => x.Number).Label,
                             propertyMapper.GetProperty<string>(x => x.Name).Label,
                             propertyMapper.GetProperty<string>(x => x.BimId).Label,
                             propertyMapper.GetProperty<string>(x => x.ClassificationNumber).Label,
                             propertyMapper.GetProperty<string>(x => x.PriceReference).Label);
                }
                return tooltipText;
            }
        }

        public IFilterFactory BuildSearchFilter(string searchText)
        {
            var propertyMapper = ItemPropertyMapperFactory.Create<Article>();

            var filterFactoryBuilder = new FilterFactoryBuilder();

            // One filter factory per searched property, each given the same raw search text.
            var compositeFilter = new List<IFilterFactory>
                                  {
                                      filterFactoryBuilder.CreateDbFilterFactory<Article>(propertyMapper.GetProperty(a => a.Number), searchText),
                                      filterFactoryBuilder.CreateDbFilterFactory<Article>(propertyMapper.GetProperty(a => a.Name), searchText),
                                      filterFactoryBuilder.CreateDbFilterFactory<Article>(propertyMapper.GetProperty(a => a.BimId), searchText),
                                      filterFactoryBuilder.CreateDbFilterFactory<Article>(propertyMapper.GetProperty(a => a.ClassificationNumber), searchText),
                                      filterFactoryBuilder.CreateDbFilterFactory<Article>(propertyMapper.GetProperty(a => a.PriceReference), searchText)
                                  };
            // The five per-property factories are wrapped into one composite, with false passed as
            // its second argument.
            var filterFactory = new CompositeDbFilterFactory(compositeFilter, false);
            return filterFactory;
        }
    }
}
