/*
 * Builds quick-search filters for systems: the entered text is matched against Number, Name and
 * RunNo, and the tooltip names those three fields.
 */
using System;
using System.Collections.Generic;
using Domain;
using Domain.Services.Filter;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;

namespace Desktop.Common.Search
{
    public class SystemQuickSearchFilterBuilder : IQuickSearchFilterBuilder
    {
        #region Fields

        private string tooltipText = null;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Filled on first read with the mapper labels of Number, Name and RunNo, one per line,
        /// then cached in tooltipText.
        /// </summary>
        public string ToolTipText
        {
            get
            {
                if (this.tooltipText == null)
                {
                    var itemMapper = DbItemMapperManager.GetInstance<Domain.System>();
                    this.tooltipText = string.Format("{0}\n{1}\n{2}", itemMapper.GetProperty(x => x.Number).Label, itemMapper.GetProperty(x => x.Name).Label, itemMapper.GetProperty(x => x.RunNo).Label);
                }
                return this.tooltipText;
            }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Makes one database filter factory for each of the three properties, all with the same
        /// search text, and combines them in a CompositeDbFilterFactory. The mapper and builder are
        /// created anew on each call.
        /// </summary>
        public IFilterFactory BuildSearchFilter(string searchText)
        {
            var propertyMapper = ItemPropertyMapperFactory.Create<Domain.System>();
            FilterFactoryBuilder builder = new FilterFactoryBuilder();

            // The list follows the tooltip order: Number, Name, RunNo.
            var filterFactories = new List<IFilterFactory>();
            filterFactories.Add(builder.CreateDbFilterFactory<Domain.System>(propertyMapper.GetProperty(a => a.Number), searchText));
            filterFactories.Add(builder.CreateDbFilterFactory<Domain.System>(propertyMapper.GetProperty(a => a.Name), searchText));
            filterFactories.Add(builder.CreateDbFilterFactory<Domain.System>(propertyMapper.GetProperty(a => a.RunNo), searchText));

            return new CompositeDbFilterFactory(filterFactories, false);
        }
        #endregion Public Methods
    }
}
