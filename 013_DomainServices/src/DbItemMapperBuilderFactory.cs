/*
 * Creates a mapper builder for a requested item type. It uses a type-specific builder when one is
 * registered and a generic one otherwise. A static table, built once and shared by every instance,
 * maps each registered item type to a lambda that constructs its builder. The instance fields
 * supply the mapper factory, SQL executer and project passed into each lambda. Get looks the
 * requested type up in that table, falls back to DbItemMapperBuilderBase.CreateInternal for
 * unregistered types, and builds a new builder on every call.
 */
using Domain.Services.Logs.Occurrences;
using Domain.Services.Logs.Rooms;
using Domain.Services.Logs.Systems;
using Infrastructure.Data;
using Infrastructure.ORM;
using System;
using System.Collections.Generic;


namespace Domain.Services
{
    public sealed class DbItemMapperBuilderFactory : IDbItemMapperBuilderFactory
    {
        /// <summary>
        /// Keyed by the item type requested in Get; each value takes the mapper factory, executer
        /// and project and returns a new builder. It is assigned only in the static constructor and
        /// exposed read-only.
        /// </summary>
        private static readonly IReadOnlyDictionary<Type, Func<IDbItemMapperFactory, ISqlExecuter, IProject, DbItemBuilderCommon>> BuilderFactories;
        private readonly ISqlExecuter sqlExecuter;
        private readonly IProject project;
        private readonly IDbItemMapperFactory mapperFactory;

        static DbItemMapperBuilderFactory()
        {
            // Builders in the first group take the project; the file map builders below discard it
            // through the underscore parameter and receive only the typed mapper and the executer.
            BuilderFactories = new Dictionary<Type, Func<IDbItemMapperFactory, ISqlExecuter, IProject, DbItemBuilderCommon>>
            {
                {typeof (Occurrence), (mapperFactory, sqlExecuter, project) => new OccurrenceMapperBuilder(mapperFactory.Get<Occurrence>(), sqlExecuter, project) },
                {typeof (System), (mapperFactory, sqlExecuter, project) => new SystemMapperBuilder(mapperFactory.Get<System>(), sqlExecuter, project) },
                {typeof (Room), (mapperFactory, sqlExecuter, project) => new RoomMapperBuilder(mapperFactory.Get<Room>(), sqlExecuter, project) },
                {typeof (RoomLevel), (mapperFactory, sqlExecuter, project) => new RoomLevelMapperBuilder(mapperFactory.Get<RoomLevel>(), sqlExecuter, project) },
                {typeof (ProjectEntity), (mapperFactory, sqlExecuter, project) => new ProjectEntityMapperBuilder(mapperFactory.Get<ProjectEntity>(), sqlExecuter, project) },
                {typeof (RoomOrDeletedRoom), (mapperFactory, sqlExecuter, project) => new RoomOrDeletedRoomMapperBuilder(mapperFactory.Get<RoomOrDeletedRoom>(), sqlExecuter, project) },
                //FileMapBuilders
                {typeof (ArticleFileMap), (mapperFactory, sqlExecuter, _) => new ArticleFileMapMapperBuilder(mapperFactory.Get<ArticleFileMap>(), sqlExecuter) },
                {typeof (OccurrenceFileMap), (mapperFactory, sqlExecuter, _) => new OccurrenceFileMapMapperBuilder(mapperFactory.Get<OccurrenceFileMap>(), sqlExecuter) },
                {typeof (ProductFileMap), (mapperFactory, sqlExecuter, _) => new ProductFileMapMapperBuilder(mapperFactory.Get<ProductFileMap>(), sqlExecuter) },
                {typeof (ProjectFileMap), (mapperFactory, sqlExecuter, _) => new ProjectFileMapMapperBuilder(mapperFactory.Get<ProjectFileMap>(), sqlExecuter) },
                {typeof (ResponsibilityFileMap), (mapperFactory, sqlExecuter, _) => new ResponsibilityFileMapMapperBuilder(mapperFactory.Get<ResponsibilityFileMap>(), sqlExecuter) },
                {typeof (RoomFileMap), (mapperFactory, sqlExecuter, _) => new RoomFileMapMapperBuilder(mapperFactory.Get<RoomFileMap>(), sqlExecuter) },
                {typeof (RoomLevelFileMap), (mapperFactory, sqlExecuter, _) => new RoomLevelFileMapMapperBuilder(mapperFactory.Get<RoomLevelFileMap>(), sqlExecuter) },
                {typeof (RoomTemplateFileMap), (mapperFactory, sqlExecuter, _) => new RoomTemplateFileMapMapperBuilder(mapperFactory.Get<RoomTemplateFileMap>(), sqlExecuter) },
                {typeof (SystemFileMap), (mapperFactory, sqlExecuter, _) => new SystemFileMapMapperBuilder(mapperFactory.Get<SystemFileMap>(), sqlExecuter) },
            };
        }

        /// <summary>
        /// The three dependencies are stored unchanged and handed to a registered lambda or to the
        /// fallback on each Get call.
        /// </summary>
        public DbItemMapperBuilderFactory(ISqlExecuter sqlExecuter, IProject project, IDbItemMapperFactory mapperFactory)
        {
            this.sqlExecuter = sqlExecuter;
            this.project = project;
            this.mapperFactory = mapperFactory;
        }

        public DbItemMapperBuilderBase<TDbItem> Get<TDbItem>() where TDbItem : DbParametricItem, new()
        {
            Func<IDbItemMapperFactory, ISqlExecuter, IProject, DbItemBuilderCommon> builderProvider;
            // Lookup is by exact type. Get<Room>() finds the Room entry and builds a
            // RoomMapperBuilder around mapperFactory.Get<Room>(). A type with no entry, including
            // a subclass of a registered type, goes to the fallback below.
            if (BuilderFactories.TryGetValue(typeof(TDbItem), out builderProvider))
            {
                // The lambda's result is typed as DbItemBuilderCommon, so the as cast yields null
                // if the built object is not a DbItemMapperBuilderBase<TDbItem>.
                return builderProvider(mapperFactory, sqlExecuter, project) as DbItemMapperBuilderBase<TDbItem>;
            }
            // Unregistered types get a builder from the generic base, built from the typed mapper
            // and executer without the project.
            return DbItemMapperBuilderBase<TDbItem>.CreateInternal(mapperFactory.Get<TDbItem>(), sqlExecuter);
        }
    }
}
