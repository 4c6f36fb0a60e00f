/*
 * Combines a product's change logs from several sources into one list. The option flags pick the
 * core-field log, the dynamic GUI log or both. Each chosen source is queried with the same id and
 * executer, and the entries are merged into a single sorted list.
 */
using Domain.DynGui;
using Infrastructure.Data;
using Infrastructure.ORM.Property.Mapper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Services.Log.Products
{
    public class ProductLogManager
    {
        private readonly Func<WindowCache> dynGuiCache;
        private readonly IItemPropertyMapperFactory propertyMapperFactory;

        public ProductLogManager(Func<WindowCache> dynGuiCache, IItemPropertyMapperFactory propertyMapperFactory)
        {
            this.dynGuiCache = dynGuiCache;
            this.propertyMapperFactory = propertyMapperFactory;
        }

        /// <summary>
        /// The id is passed to each source as the product id. If no option flag is set, no source
        /// is added and the result is empty.
        /// </summary>
        public IEnumerable<ILogEntry> GetLogsForProductId(int articleId, ISqlExecuter executer, IProject project, ProductLogManagerGetLogOptions options)
        {
            var logManagers = new List<ILogPartDescriptor>();
            if (options.GetAll || options.GetCore)
                logManagers.Add(new ProductCoreLogManager(propertyMapperFactory));
            if (options.GetAll || options.GetDynGui)
                logManagers.Add(new ProductDynGuiLogManager(dynGuiCache));
            // Newest entries come first. Entries with the same time are ordered by action, then by
            // field. ToList runs all the queries here rather than lazily.
            return logManagers
                .SelectMany(lm => lm.GetById(articleId, executer))
                .OrderByDescending(l => l.Time)
                .ThenBy(l => l.Action)
                .ThenBy(l => l.Field)
                .ToList();
        }
    }

    public class ProductLogManagerGetLogOptions
    {
        public bool GetAll { get; set; }
        public bool GetCore { get; set; }
        public bool GetDynGui { get; set; }
    }
}
