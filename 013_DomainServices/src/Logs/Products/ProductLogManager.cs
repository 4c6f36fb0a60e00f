/*
 * Gathers a product's log by choosing log parts from the options, querying each part with the same
 * id and executer, and merging the results into one sorted list.
 */
using Domain.DynGui;
using Infrastructure.Data;
using Infrastructure.ORM.Property.Mapper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Services.Logs.Products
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

        public IEnumerable<ILogEntry> GetLogsForProductId(int articleId, IUserPermission user, ISqlExecuter executer, ProductLogManagerGetLogOptions options)
        {
            var productLogParts = new List<ILogPartDescriptor>();

            // GetAll includes every part regardless of the other flags. With no flag set, the list
            // of parts stays empty and an empty log is returned.
            if (options.GetAll || options.GetCore)
            {
                productLogParts.Add(new ProductCoreLogManager(user, propertyMapperFactory));
            }
            if (options.GetAll || options.GetDynGui)
            {
                productLogParts.Add(new ProductDynGuiLogManager(dynGuiCache));
            }

            // Entries from all parts are merged and ordered newest first, with ties broken by
            // Action and then Field; ToList runs every part's query before returning.
            var productLog =
                (from lm in productLogParts
                 from l in lm.GetById(articleId, executer)
                 orderby l.Time descending, l.Action, l.Field
                 select l).ToList();

            return productLog;
        }
    }
}
