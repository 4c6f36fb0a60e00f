/*
 * Maps between domain entities and their file types by reading generic interface arguments: an
 * entity implements ISupportFile<TFile>, and a file type implements ISupportFileFor<,> with the
 * entity type as its second argument. The sets of candidate types come from ITypeDiscoverer and
 * are cached lazily on first use.
 */
namespace Domain.Services.Files
{
	using global::System;
	using global::System.Linq;
	using global::System.Collections.Generic;
	using Infrastructure.Helpers;
	using Infrastructure.TypeDiscovery;

	internal class GenericFileTypeService : IGenericFileTypeService
	{
		private readonly ITypeDiscoverer typeDiscoverer;
		/// <summary>
		/// Discovery runs at most once per instance, on first access to the matching property. The
		/// default Lazy mode ensures this even when threads run concurrently.
		/// </summary>
		private readonly Lazy<Type[]> loadSupportFileEntities;
		private readonly Lazy<Type[]> loadDomainFileEntities;

		public GenericFileTypeService(ITypeDiscoverer typeDiscoverer)
		{
			this.typeDiscoverer = typeDiscoverer;
			loadSupportFileEntities = new Lazy<Type[]>(() => GetSupportFileEntities());
			loadDomainFileEntities = new Lazy<Type[]>(() => GetDomainFileTypes());
		}

		public IEnumerable<Type> DomainFileTypes
		{
			get { return loadDomainFileEntities.Value; }
		}

		public IEnumerable<Type> SupportFileTypes
		{
			get { return loadSupportFileEntities.Value; }
		}

		/// <summary>
		/// Both types must be among the discovered types, and entityType must implement
		/// ISupportFile&lt;fileEntityType&gt;. Example: if X implements ISupportFile&lt;Y&gt; and
		/// both were discovered, IsFilefor(X, Y) is true.
		/// </summary>
		public bool IsFilefor(Type entityType, Type fileEntityType)
		{
			if (!SupportFileTypes.Contains(entityType) || !DomainFileTypes.Contains(fileEntityType))
			{
				return false;
			}

			if (typeof(ISupportFile<>).MakeGenericType(new [] {fileEntityType}).IsAssignableFrom(entityType))
			{
				return true;
			}

			return false;
		}

		public Type GetFileTypeFor(Type entityType)
		{
			if (!SupportFileTypes.Contains(entityType))
			{
				return null;
			}

			// SingleOrDefault throws InvalidOperationException if the entity implements
			// ISupportFile<> more than once with different arguments.
			Type supportFileType =
				entityType.GetInterfaces()
					.SingleOrDefault(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(ISupportFile<>));

			if (supportFileType == null || supportFileType.GenericTypeArguments.Length != 1)
			{
				return null;
			}

			return supportFileType.GenericTypeArguments[0];
		}

		public Type GetEntityTypeFor(Type fileEntityType)
		{
			if (!DomainFileTypes.Contains(fileEntityType))
			{
				return null;
			}

			// Example: a file type implementing ISupportFileFor<A, B> maps to B, the second type
			// argument.
			Type entityType =
				fileEntityType.GetInterfaces()
					.SingleOrDefault(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(ISupportFileFor<,>));

			if (entityType == null || entityType.GenericTypeArguments.Length != 2)
			{
				return null;
			}

			return entityType.GenericTypeArguments[1];
		}

		/// <summary>
		/// Chosen by the compile-time TFileEntity. File types without a case reach CaseDefaultFail.
		/// </summary>
		public string EntityBaseNameFor<TFileEntity>() where TFileEntity : Domain.File, new()
		{
			return new SimpleTypeSwitch<string>()
				.Case<ProjectFile>(() => "project")
				.Case<ArticleFile>(() => "article")
				.Case<OccurrenceFile>(() => "occurrence")
				.Case<ProductFile>(() => "offered_article")
				.Case<SystemFile>(() => "system")
				.Case<RoomFile>(() => "room")
				.Case<RoomTemplateFile>(() => "standard_room")
				.Case<RoomLevelFile>(() => "room_function_structure")
				.Case<ResponsibilityFile>(() => "article_responsibility")
				.CaseDefaultFail()
				.Switch<TFileEntity>();
		}

		private Type[] GetDomainFileTypes()
		{
			return typeDiscoverer.FindMultiple<ISupportFileFor>().Select(assemblyType => assemblyType).ToArray();
		}

		private Type[] GetSupportFileEntities()
		{
			return typeDiscoverer.FindMultiple<ISupportFile>().Select(assemblyType => assemblyType).ToArray();
		}
	}
}
