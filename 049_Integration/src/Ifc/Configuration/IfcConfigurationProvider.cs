/*
 * Gives one entry point to the four IFC attribute configurations (article, room, system and
 * occurrence), and hands each request to its own provider or manager. The dependencies are held as
 * Lazy, so none is created until its getter is first called. After that, the same instance is
 * reused. Each getter calls the underlying provider again on every call, so whether a
 * configuration is cached depends on that provider.
 */
using System;
using Infrastructure.ORM;
using Integration.Concepts;
using Integration.Concepts.ExternalDataSources;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Ifc.Articles;
using Integration.Ifc.Occurrences;
using Integration.Ifc.Room;
using Integration.Ifc.Systems;
namespace Integration.Ifc.Configuration
{
    public class IfcConfigurationProvider : IIfcConfigurationProvider
    {
        private readonly Lazy<IArticleIfcConfigurationProvider> articleConfigurationProvider;
        private readonly Lazy<IRoomIfcConfigurationManager> roomConfigurationProvider;
        private readonly Lazy<IOccurrenceIfcConfigurationManager> occurrenceConfigurationProvider;
        private readonly Lazy<ISystemIfcConfigurationManager> systemConfigurationProvider;

        public IfcConfigurationProvider(
            Lazy<IArticleIfcConfigurationProvider> articleConfigurationProvider,
            Lazy<IRoomIfcConfigurationManager> roomConfigurationProvider,
            Lazy<IOccurrenceIfcConfigurationManager> occurrenceConfigurationProvider,
            Lazy<ISystemIfcConfigurationManager> systemConfigurationProvider)
        {
            this.articleConfigurationProvider = articleConfigurationProvider;
            this.roomConfigurationProvider = roomConfigurationProvider;
            this.occurrenceConfigurationProvider = occurrenceConfigurationProvider;
            this.systemConfigurationProvider = systemConfigurationProvider;
        }

        /// <summary>
        /// Unlike the other getters, this one returns an IHaveArticleConfiguration wrapper, and
        /// callers read its Configuration property to get the attribute configuration itself.
        /// </summary>
        public IHaveArticleConfiguration GetArticleConfiguration()
        {
            return articleConfigurationProvider.Value.GetArticleConfiguration();
        }

        /// <summary>
        /// The occurrence lookups require this configuration to define a key element and throw when
        /// it does not.
        /// </summary>
        public IAttributeConfiguration GetRoomConfiguration()
        {
            return roomConfigurationProvider.Value.GetConfiguration();
        }

        public IAttributeConfiguration GetSystemConfiguration()
        {
            return systemConfigurationProvider.Value.GetConfiguration();
        }

        public IAttributeConfiguration GetOccurrenceConfiguration()
        {
            return occurrenceConfigurationProvider.Value.GetConfiguration();
        }
    }
}
