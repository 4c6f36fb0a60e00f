/*
 * Builds quick-search filters for occurrences: the entered text is matched against
 * ClassificationNumber and RunNo, and the tooltip names those two fields.
 */
using System;
using System.Collections.Generic;
using Domain;
using Domain.Services.Filter;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;

namespace Desktop.Common.Search
{
    public class OccurrenceQuickSearchFilterBuilder : IQuickSearchFilterBuilder
    {
        #region Fields

        private string tooltipText = null;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Built on first read from the mapper labels of ClassificationNumber and RunNo, one per
        /// line, and cached in tooltipText for later reads.
        /// </summary>
        public string ToolTipText
        {
            get
            {
                if (this.tooltipText == null)
                {
                    var itemMapper = DbItemMapperManager.GetInstance<Occurrence>();
                    this.tooltipText = string.Format("{0}\n{1}", itemMapper.GetProperty(x => x.ClassificationNumber).Label, itemMapper.GetProperty(x => x.RunNo).Label);
                }
                return this.tooltipText;
            }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Creates one database filter factory per property, each with the same raw search text,
        /// and combines them in a CompositeDbFilterFactory. A new property mapper and builder are
        /// made on every call.
        /// </summary>
        public IFilterFactory BuildSearchFilter(string searchText)
        {
            var propertyMapper = ItemPropertyMapperFactory.Create<Occurrence>();
            FilterFactoryBuilder builder = new FilterFactoryBuilder();

            var filterFactories = new List<IFilterFactory>();
            filterFactories.Add(builder.CreateDbFilterFactory<Occurrence>(propertyMapper.GetProperty(a => a.ClassificationNumber), searchText));
            filterFactories.Add(builder.CreateDbFilterFactory<Occurrence>(propertyMapper.GetProperty(a => a.RunNo), searchText));

            return new CompositeDbFilterFactory(filterFactories, false);
        }
        #endregion Public Methods
    }
}
