/*
 * Merges product log entries from the core part and the dynamic-GUI part, chosen by the options,
 * into one list sorted newest first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.DynGui;
using Infrastructure.Data;
using Infrastructure.ORM.Property.Mapper;

namespace Domain.Services.Logs.Products
{
    public class ProductLegacyLogManager
    {
        private readonly Func<WindowCache> dynGuiCache;
        private readonly IItemPropertyMapperFactory propertyMapperFactory;

        public ProductLegacyLogManager(Func<WindowCache> dynGuiCache, IItemPropertyMapperFactory propertyMapperFactory)
        {
            this.dynGuiCache           = dynGuiCache;
            this.propertyMapperFactory = propertyMapperFactory;
        }

        /// <summary>
        /// The articleId argument is passed to each part as the product id.
        /// </summary>
        public IEnumerable<ILogEntry> GetLogsForProductId(int articleId, IUserPermission user, ISqlExecuter executer,
            ProductLegacyLogManagerGetLogOptions options)
        {
            var entries = new List<ILogPartDescriptor>();

            // If no flag is set, no parts are added and the method returns an empty list.
            if (options.GetAll || options.GetCore)
            {
                entries.Add(new ProductCoreLogManager(user, propertyMapperFactory));
            }

            if (options.GetAll || options.GetDynGui)
            {
                entries.Add(new ProductDynGuiLogManager(dynGuiCache));
            }

            // Entries from the chosen parts are concatenated, then sorted by Time descending, with
            // ties broken by Action and then Field ascending. ToList runs the queries here, once.
            return entries
                .SelectMany(lm => lm.GetById(articleId, executer))
                .OrderByDescending(l => l.Time).ThenBy(l => l.Action).ThenBy(l => l.Field).ToList();
        }
    }
}
