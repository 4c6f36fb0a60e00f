/*
 * Hands out item builders by entity type. A static table maps each specially handled type to a
 * function that wraps that type's mapper, taken from the injected mapper factory, in its own
 * builder class. Types missing from the table get a generic builder instead. Each call to Get
 * creates a new builder from the executer, project and mapper factory given to the constructor.
 */
using System;
using System.Collections.Generic;
using Infrastructure.Data;
using Infrastructure.ORM;

namespace Domain.Services
{
	public sealed class DbItemBuilderFactory : IDbItemBuilderFactory, IDbItemMapperBuilderFactory
	{
		static DbItemBuilderFactory()
		{
			// The entries from Occurrence through RoomOrDeletedRoom receive the project, while the
			// file map entries discard it. The table is built once, before first use, and is
			// shared by every instance.
			BuilderFactories = new Dictionary<Type, Func<IDbItemMapperFactory, ISqlExecuter, IProject, DbItemBuilder>>
			{
				[typeof(Occurrence)] = (mapperFactory, sqlExecuter, project) => new OccurrenceMapperBuilder(mapperFactory.Get<Occurrence>(), sqlExecuter, project),
				[typeof(System)] = (mapperFactory, sqlExecuter, project) => new SystemMapperBuilder(mapperFactory.Get<System>(), sqlExecuter, project),
				[typeof(Room)] = (mapperFactory, sqlExecuter, project) => new RoomMapperBuilder(mapperFactory.Get<Room>(), sqlExecuter, project),
				[typeof(RoomLevel)] = (mapperFactory, sqlExecuter, project) => new RoomLevelMapperBuilder(mapperFactory.Get<RoomLevel>(), sqlExecuter, project),
				[typeof(ProjectEntity)] = (mapperFactory, sqlExecuter, project) => new ProjectEntityMapperBuilder(mapperFactory.Get<ProjectEntity>(), sqlExecuter, project),
				[typeof(RoomOrDeletedRoom)] = (mapperFactory, sqlExecuter, project) => new RoomOrDeletedRoomMapperBuilder(mapperFactory.Get<RoomOrDeletedRoom>(), sqlExecuter, project),
				[typeof(ArticleFileMap)] = (mapperFactory, sqlExecuter, _) => new ArticleFileMapMapperBuilder(mapperFactory.Get<ArticleFileMap>(), sqlExecuter),
				[typeof(OccurrenceFileMap)] = (mapperFactory, sqlExecuter, _) => new OccurrenceFileMapMapperBuilder(mapperFactory.Get<OccurrenceFileMap>(), sqlExecuter),
				[typeof(ProductFileMap)] = (mapperFactory, sqlExecuter, _) => new ProductFileMapMapperBuilder(mapperFactory.Get<ProductFileMap>(), sqlExecuter),
				[typeof(ProjectFileMap)] = (mapperFactory, sqlExecuter, _) => new ProjectFileMapMapperBuilder(mapperFactory.Get<ProjectFileMap>(), sqlExecuter),
				[typeof(ResponsibilityFileMap)] = (mapperFactory, sqlExecuter, _) => new ResponsibilityFileMapMapperBuilder(mapperFactory.Get<ResponsibilityFileMap>(), sqlExecuter),
				[typeof(RoomFileMap)] = (mapperFactory, sqlExecuter, _) => new RoomFileMapMapperBuilder(mapperFactory.Get<RoomFileMap>(), sqlExecuter),
				[typeof(RoomLevelFileMap)] = (mapperFactory, sqlExecuter, _) => new RoomLevelFileMapMapperBuilder(mapperFactory.Get<RoomLevelFileMap>(), sqlExecuter),
				[typeof(RoomTemplateFileMap)] = (mapperFactory, sqlExecuter, _) => new RoomTemplateFileMapMapperBuilder(mapperFactory.Get<RoomTemplateFileMap>(), sqlExecuter),
				[typeof(SystemFileMap)] = (mapperFactory, sqlExecuter, _) => new SystemFileMapMapperBuilder(mapperFactory.Get<SystemFileMap>(), sqlExecuter)
			};
		}

		public DbItemBuilderFactory(ISqlExecuter sqlExecuter, IProject project, IDbItemMapperFactory mapperFactory)
		{
			this.sqlExecuter = sqlExecuter;
			this.project = project;
			this.mapperFactory = mapperFactory;
		}

		public DbItemBuilder<TDbItem> Get<TDbItem>() where TDbItem : DbParametricItem, new()
		{
			if (BuilderFactories.TryGetValue(typeof(TDbItem), out var factory))
			{
				// The as cast returns null instead of throwing when the built object is not a
				// DbItemBuilder<TDbItem>, so each entry must build a builder for its own key type.
				return factory(mapperFactory, sqlExecuter, project) as DbItemBuilder<TDbItem>;
			}

			// Unregistered types fall back to a generic builder that gets no project. Adding a
			// type to the table is how it gets a specialized builder.
			return DbItemBuilder<TDbItem>.CreateInternal(mapperFactory.Get<TDbItem>(), sqlExecuter);
		}

		/// <summary>
		/// Keyed by entity type; each value takes the mapper factory, executer and project in that
		/// order and returns the non-generic DbItemBuilder base.
		/// </summary>
		private static readonly IReadOnlyDictionary<Type, Func<IDbItemMapperFactory, ISqlExecuter, IProject, DbItemBuilder>> BuilderFactories;

		private readonly ISqlExecuter sqlExecuter;

		private readonly IProject project;

		private readonly IDbItemMapperFactory mapperFactory;
	}
}
