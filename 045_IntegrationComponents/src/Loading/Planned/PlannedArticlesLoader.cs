/*
 * Loads articles from the database and wraps each one as a planned-article container, looked up
 * either by article IDs or by modelled keys matched on the configured Galtenix key attribute. Both
 * paths clean their input and build one OR filter with a condition per value. They then load the
 * builder's default attributes plus the configured Galtenix ones and convert each row.
 * Configuration is read lazily through a property that checks the key attributes on every access.
 * A bad configuration therefore shows up only on a load with non-empty input, not at construction.
 */
using Domain;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Integration.Components.Concepts;
using Integration.Concepts;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Integration.Components.Loading.Planned
{
  using Article = Domain.Article;

  public class PlannedArticlesLoader : IPlannedArticlesLoader<PlannedArticleContainer>
  {
    private readonly Lazy<IAttributeConfigurationExtended> _configLazy;
    private readonly IDbItemBuilder<Article> _builder;
    private readonly IItemPropertyMapper<Article> _mapper;

    public PlannedArticlesLoader(Lazy<IAttributeConfigurationExtended> config, IDbItemBuilder<Article> builder, IItemPropertyMapper<Article> articlePropertyMapper)
    {
      _configLazy = config;
      _builder = builder;
      _mapper = articlePropertyMapper;
    }

    /// <summary>
    /// Throws ApplicationException when either key attribute definition is missing; each access
    /// runs the check again.
    /// </summary>
    private IAttributeConfigurationExtended Configuration
    {
      get
      {
        if (_configLazy.Value.KeyAttributeDefinition == null || _configLazy.Value.GaltenixAttributeKeyDefinition == null)
          throw new ApplicationException("The \"Item <-> Revit Family\" configuration is not valid. The key attribute is not defined.");

        return _configLazy.Value;
      }
    }

    /// <summary>
    /// Loads the builder's default attributes plus every configured Galtenix attribute, with
    /// duplicates dropped by Union.
    /// </summary>
    protected IEnumerable<DbAttributeDefinition> AttributesToLoad => _builder.GetDefaultAttributeDefinitions().Union(Configuration.AllGaltenixDbAttributes);

    public IEnumerable<PlannedArticleContainer> LoadBy(IEnumerable<PlannedArticleExtId> articleIDs)
    {
      // Nulls, duplicates and empty IDs are dropped; if nothing is left, no query runs and the
      // result is empty.
      var distinctArticleIDs = articleIDs.IgnoreNulls().Distinct()
        .Where(x => !x.IsEmpty()).ToList();

      if (distinctArticleIDs.Any())
      {
        var dbKeyAttribute = Configuration.GaltenixAttributeKeyDefinition;
        var filterAttribute = _mapper.GetDbProperty(x => x.Id);

        // Filters on the database property mapped from Article.Id, one condition per ID; for IDs 5
        // and 7 the query matches Id 5 OR Id 7.
        var queryFilter = DbFilter.Or(distinctArticleIDs.Select(x => new DbFilterAttribute(filterAttribute, x.Value)));
        var planned = _builder.GetItems(AttributesToLoad.ToList(), queryFilter);
        // The conversion is deferred by Select and runs when the caller enumerates the result.
        return planned.Select(article => Convert(article, dbKeyAttribute));
      }
      return Enumerable.Empty<PlannedArticleContainer>();
    }

    public IEnumerable<PlannedArticleContainer> LoadBy(IEnumerable<ModelledArticleKey> externalKeys)
    {
      var distinctExternalKeys = externalKeys.IgnoreNulls().Distinct()
        .Where(key => !key.IsEmpty).ToList();

      if (distinctExternalKeys.Any())
      {
        var dbKeyAttribute = Configuration.GaltenixAttributeKeyDefinition;

        // Keys whose value the key attribute cannot accept (CanAssignData returns false) are
        // skipped, so one bad value does not fail the whole query.
        var keyAndFilters = distinctExternalKeys.Select(key => new KeyAndFilter(key.Value))
          .Where(x => ((AttributeDefinition)dbKeyAttribute).CanAssignData(x.Key, out _)).ToList();

        // all values are invalid
        if (!keyAndFilters.Any())
          return Enumerable.Empty<PlannedArticleContainer>();

        // Filters are attached only to keys that passed validation, so no condition is built for a
        // rejected value.
        keyAndFilters.ForEach(x => x.Filter = new DbFilterAttribute(dbKeyAttribute, x.Key));

        var queryFilter = DbFilter.Or(keyAndFilters.Select(x => x.Filter));

        var planned = _builder.GetItems(AttributesToLoad.ToList(), queryFilter);
        return planned.Select(occurrence => Convert(occurrence, dbKeyAttribute));
      }

      return Enumerable.Empty<PlannedArticleContainer>();
    }

    /// <summary>
    /// The key comes from the configured Galtenix key attribute, so the planned key can be matched
    /// against the modelled key.
    /// </summary>
    private static PlannedArticleContainer Convert(Article article, DbAttributeDefinition dbKeyAttribute)
    {
      // ExtID is converted from article.Id, and Description uses the article's NumberAndName text.
      return new PlannedArticleContainer
      {
        Native = article,
        ExtID = article.Id,
        Key = new PlannedArticleKey(article.GetAttribute(dbKeyAttribute).Value),
        Description = article.NumberAndName
      };
    }

    /// <summary>
    /// Pairs a raw key value with the filter that is attached once the value passes validation.
    /// </summary>
    private class KeyAndFilter
    {
      internal KeyAndFilter(object key)
      {
        Key = key;
      }

      internal object Key { get; }
      internal DbFilterAttribute Filter { get; set; }
    }
  }
}
