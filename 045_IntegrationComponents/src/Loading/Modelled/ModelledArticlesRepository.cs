/*
 * Looks up modelled articles for instance ids, for planned article ids and for a single external
 * id, and turns stored ids back into keys, external ids and read models. Instance lookups check
 * cache.Items first and call the loader only for article external ids not found there. Planned
 * lookups check only the cache, and external-id lookups go only to the loader. Every article that
 * is found is passed to cache.Store, and the id it returns becomes ModelledArticleInfo.Id. GetByID
 * and the Resolve methods later take that id back to the cache. Entries with no match get
 * ModelledArticleId.Empty and RequestStatus.Missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.Syntax;
using Integration.Components.Concepts;


namespace Integration.Components.Loading.Modelled
{
   public class ModelledArticlesRepository<TNativeObject>
      : IModelledArticlesRepository
      where TNativeObject : class, IModelledArticleContainer
   {
      private readonly IModelledArticlesCache<TNativeObject> cache;
      private readonly IModelledArticlesLoader<TNativeObject> loader;
      private readonly Func<ModelledInstanceId, ModelledArticleExtId> resolveToExtIdFunc;
      private readonly Func<PlannedArticleId, PlannedArticleKey> resolveToKeyFunc;
      private readonly Func<TNativeObject, ModelledArticleRead> convertFunc;
      public ModelledArticlesRepository(IModelledArticlesCache<TNativeObject> cache,
         IModelledArticlesLoader<TNativeObject> loader,
         Func<ModelledInstanceId, ModelledArticleExtId> resolveToExtIdFunc,
         Func<PlannedArticleId, PlannedArticleKey> resolveToKeyFunc,
         Func<TNativeObject, ModelledArticleRead> convertFunc)
      {
         this.cache = cache;
         this.loader = loader;
         this.resolveToExtIdFunc = resolveToExtIdFunc;
         this.resolveToKeyFunc = resolveToKeyFunc;
         this.convertFunc = convertFunc;
      }
      public IEnumerable<IRelatedItem<ModelledArticleInfo, ModelledInstanceId>> GetRelatedTo(IEnumerable<ModelledInstanceId> instanceIDs)
      {
         // Each instance id is resolved once to its article external id and then matched against
         // cache.Items, so IsLoaded is true exactly when Article is non-null.
         var instancesToExtended = instanceIDs
            .Select(x => new { ID = x, ArticleID = resolveToExtIdFunc(x) })
            .Select(x => new { x.ID, x.ArticleID, IsLoaded = cache.Items.Any(cached => cached.ExtID.Equals(x.ArticleID)), Article = cache.Items.FirstOrDefault(cached => cached.ExtID.Equals(x.ArticleID)) })
            .ToList();

         IList<TNativeObject> loadedArticles = new List<TNativeObject>();
         // The loader is called only if some external id is missing from the cache, and only those
         // ids are passed; several instances sharing one article pass the same id more than once.
         if (instancesToExtended.Any(x => !x.IsLoaded))
         {
            var loadedItems = loader.LoadBy(instancesToExtended
                                        .Where(x => !x.IsLoaded)
                                        .Select(x => x.ArticleID));
            loadedArticles.AddRangeUnique(loadedItems);
         }

         // Merges the loader results: an entry counts as loaded if it was cached or if any loaded
         // article has its external id, and the cached article wins over a loaded one. For
         // example, if instance A's article is cached and instance B's is returned by the loader,
         // both end up Existing.
         instancesToExtended = instancesToExtended
            .Select(x =>
               {
                  var storedInstanceId = x.ID;
                  var storedArticleId = x.ArticleID;
                  var isLoaded = x.IsLoaded || loadedArticles.Any(a => a.ExtID.Equals(x.ArticleID));
                  var loadedItem = x.Article ?? loadedArticles.FirstOrDefault(a => a.ExtID.Equals(x.ArticleID));

                  return new
               {
                  ID = storedInstanceId,
                  ArticleID = storedArticleId,
                  IsLoaded = isLoaded,
                  Article = loadedItem,
               };
               })
            .ToList();

         // The Select is not materialised, so cache.Store runs only when the caller enumerates the
         // result, and again on each further enumeration.
         var result = instancesToExtended
            .Select(x => new RelatedItem<ModelledArticleInfo, ModelledInstanceId>
            {
               RelatedTo = x.ID,
               Item = new ModelledArticleInfo
               {
                  Id = x.IsLoaded ? cache.Store(x.Article) : ModelledArticleId.Empty,
                  Status = x.IsLoaded ? RequestStatus.Existing : RequestStatus.Missing,
                  Description = x.IsLoaded ? x.Article.Description : string.Empty
               }
            });

         return result;
      }
      /// <summary>
      /// Uses the cache alone, never the loader. A planned id whose resolved key is empty is
      /// reported Missing even if a cached item carries an equal key. Like GetRelatedTo, the result
      /// is evaluated lazily.
      /// </summary>
      public IEnumerable<IRelatedItem<ModelledArticleInfo, PlannedArticleId>> GetLinkedTo(IEnumerable<PlannedArticleId> plannedIds)
      {
         return plannedIds.Select(x => new { ID = x, Key = resolveToKeyFunc(x) })
            .Select(p => new
            {
               p.ID,
               p.Key,
               IsLinked = !p.Key.IsEmpty && cache.Items.Any(ma => ma.Key.Equals(p.Key)),
               Link = cache.Items.FirstOrDefault(ma => ma.Key.Equals(p.Key))
            })
            .Select(x => new RelatedItem<ModelledArticleInfo, PlannedArticleId>
            {
               RelatedTo = x.ID,
               Item = new ModelledArticleInfo
               {
                  Id = x.IsLinked ? cache.Store(x.Link) : ModelledArticleId.Empty,
                  Status = x.IsLinked ? RequestStatus.Existing : RequestStatus.Missing,
                  Description = x.IsLinked ? x.Link.Description : string.Empty
               }
            });
      }


      /// <summary>
      /// Always asks the loader and ignores the cache. Exactly one match is required: none gives an
      /// error naming extId, and several give an error listing their quoted descriptions. For
      /// example, matches "Pump" and "Valve" produce "Pump", "Valve" in the message.
      /// </summary>
      public Result<ModelledArticleInfo> GetByExtId(ModelledArticleExtId extId)
      {
         var loadedArticles = loader.LoadBy(new[] { extId }).ToList();
         if (loadedArticles.Count != 1)
         {
            if (!loadedArticles.Any())
            {
               return Result<ModelledArticleInfo>
                  .Error(string.Format("There are no Items with the requested ID ({0}) in the model.", extId));
            }
            else
            {
               return Result<ModelledArticleInfo>
                  .Error(string.Format("There are multiple Items with the same ID in the model:\n\t{0}.",
                     loadedArticles.Select(x => string.Format("\"{0}\"", x.Description)).Aggregate((res, next) => res + ", " + next)));
            }
         }

         // The single match is stored so that its returned id can later be passed to GetByID,
         // ResolveToKey or ResolveToExtId.
         return Result<ModelledArticleInfo>
            .OK(loadedArticles.Select(item =>
               new ModelledArticleInfo
               {
                  Id = cache.Store(item),
                  Description = item.Description,
                  Status = RequestStatus.Existing
               })
               .First());
      }

      public ModelledArticleKey ResolveToKey(ModelledArticleId id)
      {
         return cache.ResolveToKey(id);
      }

      public ModelledArticleExtId ResolveToExtId(ModelledArticleId id)
      {
         return cache.ResolveToExtId(id);
      }

      public ModelledArticleRead GetByID(ModelledArticleId internalID)
      {
         // An empty id returns ModelledArticleRead.Empty without touching the cache or
         // convertFunc.
         if (internalID.IsEmpty())
            return ModelledArticleRead.Empty;

         var nativeObject = cache.Retrieve(internalID);
         return convertFunc(nativeObject);
      }
   }
}
