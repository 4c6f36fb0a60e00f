/*
 * Maps a domain entity type to the current attribute configuration of the matching provider: Room
 * goes to the room provider, Article to the article provider and Occurrence to the instance
 * provider.
 */
using System;
using System.Collections.Generic;
using Integration.Concepts;

namespace Torvoza.Galtenix.ArchiCAD._Services
{
    public class ConfigurationProviderMap : IConfigurationProviderMap
    {
        private readonly IRoomConfigProvider roomConfigProvider;
        private readonly IInstanceConfigProvider occurrenceConfigProvider;
        private readonly IArticleConfigProvider articleConfigurationProvider;

        public ConfigurationProviderMap(IRoomConfigProvider roomConfigProvider, IInstanceConfigProvider occurrenceConfigProvider, IArticleConfigProvider articleConfigurationProvider)
        {
            this.roomConfigProvider = roomConfigProvider;
            this.occurrenceConfigProvider = occurrenceConfigProvider;
            this.articleConfigurationProvider = articleConfigurationProvider;
        }

        /// <summary>
        /// Each call asks the provider again, because nothing is cached here, unlike in the
        /// linked-item configuration provider.
        /// </summary>
        public IAttributeConfigurationExtended GetCurrentConfigurationFor(Type type)
        {
            if (type == typeof(Domain.Room))
            {
                return roomConfigProvider.GetCurrentConfig();
            }
            if (type == typeof(Domain.Article))
            {
                return articleConfigurationProvider.GetCurrentConfig();
            }
            if (type == typeof(Domain.Occurrence))
            {
                return occurrenceConfigProvider.GetCurrentConfig();
            }

            // Only exact type matches count, so a subclass of Room raises KeyNotFoundException,
            // and the message carries the type name.
            throw new KeyNotFoundException("Type "+type.Name+" not found");
        }
    }
}
