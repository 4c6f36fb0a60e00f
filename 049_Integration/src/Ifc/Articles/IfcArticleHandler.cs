/*
 * Serves IFC articles and article groups to the sync machinery. Through GetIfcArticlesStrategy,
 * the handler picks a reader that builds articles either from IfcElement objects or from
 * IfcTypeProduct objects, depending on whether the configuration's key is a type key. Both readers
 * call the store delegate on every read, group objects by the string value of the configured key
 * attribute, and wrap each group in one IfcArticle. The handler caches the item list and the group
 * list until OnDataSourceChanged clears them. When a reader fails, it reports the failure to the
 * exception handler and returns an empty list instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Frontend.WPF.Services;
using Infrastructure.Data;
using Integration.Concepts;
using Integration.Concepts.ExternalDataSources;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Desktop;
using Integration.Ifc.Model;

namespace Integration.Ifc.Articles
{
    [CLSCompliant(false)]
    public class IfcArticleHandler : IfcObjectHandler<Article, IExternalArticle>, IExternalArticleHandler
    {
        private readonly IGetIfcArticles externalArticlesStore;
        private readonly IfcCreateArticleGroups ifcModelFactory;
        /// <summary>
        /// Null means not loaded yet; GetExternalItems fills it and OnDataSourceChanged resets it.
        /// </summary>
        private IList<IExternalArticle> cachedResultItems;
        private IList<IExternalArticleLevel> cachedResultGroups;
        /// <summary>
        /// Guards only the first load of cachedResultItems; group loading takes no lock.
        /// </summary>
        private readonly object loadLock = new object();

        public IfcArticleHandler(IExternalDataSourceExceptionHandler exceptionHandler,
            IHaveArticleConfiguration config, IUserPermission userPermission, ISqlExecuter executer,
            IfcCreateArticleGroups ifcModelFactory, IMessageBoxService messageBoxService, Func<global::Ifc.Base.IIfcObjectStore> getStore)
            : base(
                exceptionHandler, config.Configuration,
                new Desktop.SyncManager<IExternalArticle, Article>(config.Configuration, userPermission, executer,
                    messageBoxService, ""), true)
        {
            // The reader is chosen once here from IsTypeBased; replacing the configuration
            // afterwards does not swap the reader.
            externalArticlesStore = GetIfcArticlesStrategy.Create(getStore, config);
            this.ifcModelFactory = ifcModelFactory;
        }

        public override IExternalAttributeManager ExternalAttributeManager
        {
            get { return null; }
        }

        public override IEnumerable<IExternalArticle> GetExternalItems()
        {
            try
            {
                // Double-checked: the unlocked test skips locking once the cache is filled, and
                // the second test under the lock keeps a racing caller from loading a second time.
                if (cachedResultItems == null)
                {
                    lock (loadLock)
                    {
                        if (cachedResultItems == null)
                        {
                            // ToList materializes the lazy grouping, so the store is read once for
                            // each cache fill.
                            cachedResultItems = externalArticlesStore.GetExternalItems().ToList();
                        }
                    }
                }
                return cachedResultItems;
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
                // A failed load leaves the cache null, so the next call tries again.
                return new List<IExternalArticle>();
            }
        }

        public IEnumerable<IExternalArticleLevel> GetArticleGroups()
        {
            try
            {
                // Loads on the first call and reuses the list afterwards; a failure leaves the
                // cache null, so a later call retries.
                cachedResultGroups = cachedResultGroups ?? externalArticlesStore.GetArticleGroups(ifcModelFactory).ToList();
                return cachedResultGroups;
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
                return new List<IExternalArticleLevel>();
            }
        }

        public override void OnDataSourceChanged()
        {
            // Clearing both caches makes the next calls read the store again through the reader.
            cachedResultItems = null;
            cachedResultGroups = null;
        }
    }

    [CLSCompliant(false)]
    public class GetIfcArticlesFromElements : IGetIfcArticles
    {
        private readonly Func<global::Ifc.Base.IIfcObjectStore> loader;
        private readonly IAttributeConfiguration configuration;

        public GetIfcArticlesFromElements(Func<global::Ifc.Base.IIfcObjectStore> loader, IAttributeConfiguration configuration)
        {
            this.loader = loader;
            this.configuration = configuration;
        }

        public IEnumerable<IExternalArticleLevel> GetArticleGroups(IfcCreateArticleGroups ifcModelFactory)
        {
            // Calls the loader on every use, so each call sees whatever store the delegate returns
            // at that moment.
            IEnumerable<global::Ifc.Base.IfcClasses.IfcElement> ifcObjects = loader().GetAllWithSubtypes<global::Ifc.Base.IfcClasses.IfcElement>();
            return ifcModelFactory.CreateArticleGroups(ifcObjects);
        }

        public IEnumerable<IExternalArticle> GetExternalItems()
        {
            IEnumerable<global::Ifc.Base.IfcClasses.IfcElement> ifcObjects = loader().GetAllWithSubtypes<global::Ifc.Base.IfcClasses.IfcElement>();
            // Each element is wrapped alone so that its key value can be read, and elements with
            // the same key string become one article; for example, three elements keyed "D1" and
            // one keyed "D2" give two articles.
            return ifcObjects.Select(o => new { Key = new IfcArticle(o).GetElementValue(configuration.ExternalAttributeKeyDefinition).StringValue, Object = o })
                .GroupBy(x => x.Key, x=>x.Object)
                .Select(Encapsulate);
        }

        private static IfcArticle Encapsulate(IEnumerable<global::Ifc.Base.IfcClasses.IfcElement> objects)
        {
            // Materializes the group before wrapping it.
            objects = objects.ToList();
            return new IfcArticle(objects);
        }
    }

    [CLSCompliant(false)]
    public class GetIfcArticlesFromTypes : IGetIfcArticles
    {
        private readonly Func<global::Ifc.Base.IIfcObjectStore> loader;
        private readonly IAttributeConfiguration configuration;

        public GetIfcArticlesFromTypes(Func<global::Ifc.Base.IIfcObjectStore> loader, IAttributeConfiguration configuration)
        {
            this.loader = loader;
            this.configuration = configuration;
        }

        public IEnumerable<IExternalArticle> GetExternalItems()
        {
            IEnumerable<global::Ifc.Base.IfcClasses.IfcTypeProduct> ifcObjects = loader().GetAllWithSubtypes<global::Ifc.Base.IfcClasses.IfcTypeProduct>();
            // Same grouping as the element reader, but over type products, so every resulting
            // article is type-based.
            return ifcObjects.Select(o => new { Key = new IfcArticle(o).GetElementValue(configuration.ExternalAttributeKeyDefinition).StringValue, Object = o })
                .GroupBy(x => x.Key, x => x.Object)
                .Select(Encapsulate);
        }

        public IEnumerable<IExternalArticleLevel> GetArticleGroups(IfcCreateArticleGroups ifcModelFactory)
        {
            IEnumerable<global::Ifc.Base.IfcClasses.IfcTypeProduct> ifcObjects = loader().GetAllWithSubtypes<global::Ifc.Base.IfcClasses.IfcTypeProduct>();
            return ifcModelFactory.CreateArticleGroups(ifcObjects);
        }

        /// <summary>
        /// Wraps the group as it is, without copying it to a list first.
        /// </summary>
        private static IfcArticle Encapsulate(IEnumerable<global::Ifc.Base.IfcClasses.IfcTypeProduct> source)
        {
            return new IfcArticle(source);
        }
    }

    [CLSCompliant(false)]
    public static class GetIfcArticlesStrategy
    {
        public static IGetIfcArticles Create(Func<global::Ifc.Base.IIfcObjectStore> getStore, IHaveArticleConfiguration confContainer)
        {
            // When IsTypeBased is true the type reader is used, otherwise the element reader; both
            // receive the same configuration.
            return confContainer.IsTypeBased
                ? (IGetIfcArticles) new GetIfcArticlesFromTypes(getStore, confContainer.Configuration)
                : new GetIfcArticlesFromElements(getStore, confContainer.Configuration);
        }
    }
}
