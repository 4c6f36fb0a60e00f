using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Integration.Components.Concepts;
using Integration.Concepts;

namespace Integration.Components.Loading.Planned
{
    public class PlannedSystemsLoader : IPlannedSystemsLoader<PlannedSystemContainer>
    {
        private readonly ISystemConfigProvider configProvider;
        private readonly Domain.SystemMapperBuilder builder;
        private readonly IItemPropertyMapper<Domain.System> mapper;

        public PlannedSystemsLoader(ISystemConfigProvider configProvider, Domain.SystemMapperBuilder builder, IItemPropertyMapper<Domain.System> mapper)
        {
            this.configProvider = configProvider;
            this.builder = builder;
            this.mapper = mapper;
        }

        protected Func<IAttributeConfigurationExtended, IEnumerable<DbAttributeDefinition>> AttributesToLoad
        {
            get
            {
                // The parent_id_id attribute is left out of the configured attributes; Union also
                // drops any attribute already among the defaults.
                return (config) => builder.GetDefaultAttributeDefinitions().Union(
                    config.AllGaltenixDbAttributes.Where(a => a.StringId != "parent_id_id")
                );
            }
        }

        public IEnumerable<PlannedSystemContainer> LoadByKeys(IEnumerable<ModelledSystemKey> keys, Discipline discipline)
        {
            //keys is a list of ModelledSystemKeys

            string validatemsg;
            
            //checks whether the discipline is supported by the configuration.
            if (!configProvider.SupportedDisciplines.Contains(discipline))
            {
                return Enumerable.Empty<PlannedSystemContainer>();
            }

            var appConfig = configProvider.GetApplicableTo(discipline);
            //Only valid keys are included in the List and duplicates of those keys removed.
            var validKeys = keys.IgnoreNulls().Distinct().Where(key => !key.IsEmpty).ToList();
            //Checks that these are valid and exist.
            if (!validKeys.Any() || appConfig.KeyAttributeDefinition == null || appConfig.GaltenixAttributeKeyDefinition == null) return Enumerable.Empty<PlannedSystemContainer>();

            var dbKeyAttribute = appConfig.GaltenixAttributeKeyDefinition;

            //validate the keys to ensure that they are valid before being queried in the database.
            validKeys = validKeys.Where(id => dbKeyAttribute.CanAssignData(id.Value, out validatemsg)).ToList();

            if (!validKeys.Any()) return Enumerable.Empty<PlannedSystemContainer>();

            //creates the database filter so that the system takes all 'keys'.
            var filter = DbFilter.In(dbKeyAttribute, validKeys.Select(id => id.Value));
            //gets the items in builder, the systemMapperBuilder, which is a paramter in the constructor.
            var result = builder.GetItems(AttributesToLoad(appConfig).ToList(), filter);

            // Only the requested discipline is keyed here, so containers from this path answer
            // GetKey for other disciplines with the Empty key.
            var dbKeyAttbs = new Dictionary<Discipline, DbAttributeDefinition> {{discipline, dbKeyAttribute}};

            //selects the results into PlannedSystemContainer objects, which is a custom made class.
            return result.Select(x => Convert(x, dbKeyAttbs));
        }

        public IEnumerable<PlannedSystemContainer> FetchByExtIds(IEnumerable<PlannedSystemExtId> extIDs)
        {
            string validatemsg;
            //validates the ids passed in.
            var validIDs = extIDs.Where(id => id != null).Distinct().Where(id => !id.IsEmpty()).ToList();
            if (!validIDs.Any()) return Enumerable.Empty<PlannedSystemContainer>();

            var idAttribute = mapper.GetDbProperty(o => o.Id);
            // Ids the database id attribute cannot accept are dropped before building the filter.
            validIDs = validIDs.Where(id => idAttribute.CanAssignData(id.Value, out validatemsg)).ToList();

            if (!validIDs.Any()) return Enumerable.Empty<PlannedSystemContainer>();

            var filter = DbFilter.In(idAttribute, validIDs.Select(id => id.Value));

            // Attributes for every configured discipline are loaded in one query, so the result
            // can be converted with keys for all of them.
            var dbAttbs = configProvider.GetAll()
                .Select(x => x.Value)
                .SelectMany(c => AttributesToLoad(c))
                .Distinct()
                .ToList();

            var result = builder.GetItems(dbAttbs, filter);

            // Only disciplines that define a key attribute contribute a key column, so each
            // container carries keys just for those disciplines.
            Dictionary<Discipline, DbAttributeDefinition> dbKeyAttbs = configProvider.GetAll()
                .Select(x => new { x.Key, Value = (x.Value.KeyAttributeDefinition != null ? x.Value.GaltenixAttributeKeyDefinition : null) })
                .Where(x => x.Value != null)
                .Select(x => new { x.Key, x.Value })
                .ToDictionary(x => x.Key, x => x.Value);

            return result.Select(system => Convert(system, dbKeyAttbs));
        }

        /// <summary>
        /// ExtID comes from the system id and Description from its number and name.
        /// </summary>
        private static PlannedSystemContainer Convert(Domain.System system, IDictionary<Discipline, DbAttributeDefinition> dbKeyAttbs)
        {
            //Converts the Domain.System into a PlannedSystemContainer with the keys made up from the values of the key attributes.
            

            return new PlannedSystemContainer
            {
                Native = system,
                ExtID = (PlannedSystemExtId)system.Id, 
                Keys = dbKeyAttbs
                .Select(attb => new {Discipline = attb.Key, KeyValue = new PlannedSystemKey(system.GetAttribute(attb.Value).Value)})
                .ToDictionary(x=> x.Discipline, x=> x.KeyValue),
                Description = system.NumberAndName 
            };
        }
    }
}
