/*
 * Loads planned occurrences from the database through an OccurrenceMapperBuilder, asking for one
 * column set made of instance attributes plus related article and room attributes. Each of the
 * three attribute lists is built from defaults on first read. Its setter merges caller definitions
 * into the defaults, dropping duplicates by StringId. PredefinedFilter turns a key into a DbFilter
 * and calls back into LoadByFilter. By default it matches UniqueId, while FromSystem caches one
 * that selects occurrences mapped to a system id. Loaded rows are wrapped as
 * Integration.Components.Occurrence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.Helpers;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property.Mapper;
using Integration.Components;
using Integration.Components.Loading.Planned;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Occurrence = Domain.Occurrence;

namespace Galtenix.Components
{
    public class InstancesFromPlanLoader : IInstancesFromPlanLoader
    {
        private readonly OccurrenceMapperBuilder builder;
        private readonly ItemPropertyMapper<Occurrence> mapper;
        private IInstancesFromPlanLoaderByKey fromSystem;
        private IList<DbAttributeDefinition> relatedArticleAttbs;
        private IList<DbAttributeDefinition> relatedRoomAttbs;
        private IList<DbAttributeDefinition> instanceAttbs;

        public InstancesFromPlanLoader()
        {
            // The builder and its project are fixed once here, so every load and reload from this
            // loader uses the ProjectBase.CurrentInstance that was current at construction.
            builder = new OccurrenceMapperBuilder(
                mapper: DbItemMapperManager.GetInstance<Occurrence>(),
                executer: new SqlExecuter(ErrorHandling.ThrowOnError), 
                project: ProjectBase.CurrentInstance);

            mapper = ItemPropertyMapperFactory.Create<Occurrence>();
        }

        public IInstancesFromPlanLoaderByKey FromSystem
        {
            get
            {
                // Created on first access and stored in fromSystem, so later reads return the same
                // PredefinedFilter instance.
                IInstancesFromPlanLoaderByKey res = fromSystem;
                if (res == null)
                {
                    InstancesFromPlanLoader owner = this;
                    // The system id given to Load is bound as :sys_id in a subselect over
                    // system_occurrence_map, keeping only occurrences whose Id appears for that
                    // system.
                    InstancesFromPlanLoader.PredefinedFilter systemFilter = new PredefinedFilter(this)
                                                                     {
                                                                         Filter = systemId => DbFilter.For<Occurrence>(
                                                                             w =>
                                                                             w.Where(o => o.Id).In(
                                                                                 @"SELECT occurrence_id FROM system_occurrence_map WHERE system_id = :sys_id", 
                                                                                 new Dictionary<string, object> { { "sys_id", systemId } }))
                                                                     };
                    IInstancesFromPlanLoaderByKey created = systemFilter;
                    owner.fromSystem = systemFilter;
                    res = created;
                }
                return res;
            }
        }

        public IEnumerable<DbAttributeDefinition> InstanceAttbs
        {
            get
            {
                // When never set, the defaults are materialized once and kept, so later reads
                // reuse that list.
                return instanceAttbs
                    ?? (instanceAttbs = DefaultInstanceAttbs.ToList());
            }

            set
            {
                // Union keeps the defaults first and drops caller entries whose StringId is
                // already present. A null value leaves only the defaults. For example, defaults
                // {a,b} plus value {b,c} gives {a,b,c}.
                instanceAttbs = DefaultInstanceAttbs
                    .Union(value ?? Enumerable.Empty<DbAttributeDefinition>(), new GenericEqualityComparer<DbAttributeDefinition>(a => a.StringId))
                    .ToList();
            }
        }

        protected IEnumerable<DbAttributeDefinition> DefaultInstanceAttbs
        {
            get { return builder.GetDefaultAttributeDefinitions(); }
        }

        public IEnumerable<DbAttributeDefinition> RelatedArticleAttbs
        {
            get
            {
                return relatedArticleAttbs
                    ?? (relatedArticleAttbs = DefaultArticleAttbs.ToList());
            }

            set
            {
                // Same merge as InstanceAttbs, written as Concat then Distinct on StringId, so
                // defaults win over caller entries with the same StringId.
                relatedArticleAttbs = DefaultArticleAttbs
                    .Concat(value ?? Enumerable.Empty<DbAttributeDefinition>())
                    .Distinct(new GenericEqualityComparer<DbAttributeDefinition>(a => a.StringId))
                    .ToList();
            }
        }

        protected IEnumerable<DbAttributeDefinition> DefaultArticleAttbs
        {
            // An iterator, so the mapper is queried again on every enumeration. It yields article
            // number and name, then every property of the article's Responsibility.
            get
            {
                var propMapperWithrelated = mapper.GetRelatedMapper(x => x.Article);
                yield return propMapperWithrelated.GetDbProperty(x => x.Number);
                yield return propMapperWithrelated.GetDbProperty(x => x.Name);
                foreach (var item in propMapperWithrelated.GetRelatedMapper(x => x.Responsibility).GetAllDbProperties())
                    yield return item;
            }
        }

        public IEnumerable<DbAttributeDefinition> RelatedRoomAttbs
        {
            get
            {
                return relatedRoomAttbs
                    ?? (relatedRoomAttbs = DefaultRoomAttbs.ToList());
            }

            set
            {
                relatedRoomAttbs = DefaultRoomAttbs
                    .Concat(value ?? Enumerable.Empty<DbAttributeDefinition>())
                    .Distinct(new GenericEqualityComparer<DbAttributeDefinition>(a => a.StringId))
                    .ToList();
            }
        }

        protected IEnumerable<DbAttributeDefinition> DefaultRoomAttbs
        {
            get
            {
                var propMapperWithrelated = mapper.GetRelatedMapper(x => x.Room);
                yield return propMapperWithrelated.GetDbProperty(x => x.RoomFunctionNumber);
                yield return propMapperWithrelated.GetDbProperty(x => x.Name);
                yield return propMapperWithrelated.GetDbProperty(x => x.Number);
                yield return propMapperWithrelated.GetDbProperty(x => x.Id);
                // Besides the four fixed room columns, every room property whose StringId contains
                // "equipment_status_code_" is added.
                foreach (var item in propMapperWithrelated.GetAllDbProperties().Where(x => x.StringId.Contains("equipment_status_code_")))
                    yield return item;
            }
        }

        public IEnumerable<IOccurrence> LoadByFilter(DbFilter customFilter)
        {
            // The three lists are concatenated without deduplication across lists, and the
            // wrapping Select is deferred until the result is enumerated.
            return builder.GetItems(InstanceAttbs.Concat(RelatedArticleAttbs).Concat(RelatedRoomAttbs).ToList(), customFilter).Select(o => new Integration.Components.Occurrence(o));
        }

        public void Reload(Occurrence occurrence)
        {
            // Uses the same combined column set as LoadByFilter, so a reloaded occurrence carries
            // the same attributes as a loaded one.
            builder.Reload(occurrence, InstanceAttbs.Concat(RelatedArticleAttbs).Concat(RelatedRoomAttbs).ToList());
        }

        public class PredefinedFilter : IInstancesFromPlanLoaderByKey
        {
            private readonly InstancesFromPlanLoader loader;
            private Func<object, Infrastructure.ORM.DbFilter> filter;

            public PredefinedFilter(InstancesFromPlanLoader loader)
            {
                this.loader = loader;
            }

            /// <summary>
            /// The getter is private, so only Load uses it. When no filter was assigned, it builds
            /// and caches one that matches the key against the occurrence UniqueId property.
            /// </summary>
            public Func<object, Infrastructure.ORM.DbFilter> Filter
            {
                private get
                {
                    return filter
                        ?? (filter = uniqueId => new DbFilter(
                            new DbFilterAttribute(loader.mapper.GetDbProperty(x => x.UniqueId), uniqueId)));
                }

                set
                {
                    filter = value;
                }
            }

            public IEnumerable<IOccurrence> Load(object key)
            {
                // Delegates to the owning loader, so the column sets configured on that loader
                // apply here too.
                return loader.LoadByFilter(Filter(key));
            }
        }
    }
}
