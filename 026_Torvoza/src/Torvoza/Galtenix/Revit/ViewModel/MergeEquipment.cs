/*
 * Builds the rows of the merged equipment list by combining Revit element types and their
 * instances with Galtenix articles and planned occurrences. GetMergedEquipment first matches
 * articles to types through RevitArticleSyncManager. It then turns types, instances and linked
 * pairs into ModelledItem and ModelledInstance values, indexes every type of the main document by
 * key value, and passes it all to AddIns.MergeEquipment.MergeEquipment. Each resulting row becomes
 * a new container from the injected factory, filled with Revit and Galtenix information. A
 * conversion failure throws ApplicationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AddIns;
using AddIns.MergeEquipment;
using Autodesk.Revit.DB;
using Domain;
using Domain.Services;
using Integration.Concepts;
using Integration.Concepts.AggregateOccurrences;
using Infrastructure.Extensions;
using Infrastructure.Syntax;
using Desktop.Common.Registry;
using Ninject.Infrastructure.Language;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;
using Torvoza.Galtenix.Revit.RevitServices;

// ReSharper disable PossibleMultipleEnumeration

namespace Torvoza.Galtenix.Revit.ViewModel
{
    using Document = Autodesk.Revit.DB.Document;
    /// <summary>
    /// Pairs one Revit type with its placed instances and the document they belong to.
    /// </summary>
    public class RevitEquipmentListEntry
    {
        public ElementType Type { get; set; }
        public IEnumerable<Element> Instances { get; set; }
        public Document Document { get; set; }
    }

    public class MergeEquipment
    {
        private readonly Func<IMergedEquipmentContainer> createEquipmentVm;
        private readonly IAttributeConfiguration articleConfig;
        private readonly Registry.IKey regKeyArticleResponsibility;
        private readonly TypeInfoProvider typeInfoProvider;

        public MergeEquipment(Func<IMergedEquipmentContainer> createEquipmentVm, IAttributeConfiguration articleConfig, Registry.IKey regKeyArticleResponsibility, TypeInfoProvider typeInfoProvider)
        {
            this.createEquipmentVm = createEquipmentVm;
            this.articleConfig = articleConfig;
            this.regKeyArticleResponsibility = regKeyArticleResponsibility;
            this.typeInfoProvider = typeInfoProvider;
        }

        public IEnumerable<IMergedEquipmentContainer> GetMergedEquipment(IRevitCommandData data, IEnumerable<RevitEquipmentListEntry> revitEquipment, IEnumerable<IAmPlannedOccurrence> occurrences, IEnumerable<Article> articles)
        {
            articles = articles.EnumeratedAndVerified("articles");
            // Reuses the caller's list when one is passed, so a one-shot sequence is enumerated
            // only once here.
            var types = revitEquipment as List<RevitEquipmentListEntry> ?? revitEquipment.ToList();
            var allTypes = types.Select(s =>s.Type).ToList();
            var syncmanager = new RevitArticleSyncManager(articleConfig);
            var synced = syncmanager.SyncMatch(articles, allTypes, data, false);
            // Revit types are keyed by the external key attribute, while articles below are keyed
            // by the Galtenix key attribute, giving an empty string when the article has no value.
            Func<ElementType, string> getKeyValue =
                type => data.Document.GetElementKeyValueAsString(type, articleConfig.ExternalAttributeKeyDefinition);
            GetDbKeyValue getDbKeyValue = article => article.GetValue(articleConfig.GaltenixAttributeKeyDefinition)?.ToString() ?? string.Empty;
            // A lazy query: factory errors are thrown only when the merge enumerates it, and each
            // nested instance sequence is converted again on every enumeration.
            var revitTypes = types.Select(x => Tuple.Create(
                Tuple.Create(ModelledItemFactory.Create(x.Type, data.Document.PathName).IfNotOK(error => { throw new ApplicationException(error); }), getKeyValue(x.Type)),
                x.Instances.Select(y => ModelledInstanceFactory.Create(y, data.Document.PathName).IfNotOK(error => { throw new ApplicationException(error); }))));
            // Pairs each synced article with its linked Revit element, alongside the articles that
            // exist only in Galtenix.
            var syncedArticles = Tuple.Create(synced.Linked.Select(x => Tuple.Create(x.GaltenixItem, ModelledItemFactory.Create(x.ExternalElement.RevitElement, data.Document.PathName).IfNotOK(error => { throw new ApplicationException(error); }))), synced.AllOnlyGaltenix.ToEnumerable());
            // The lookup tolerates duplicates, so two types with key "A" both sit under "A". Types
            // with no key value are grouped under an empty string.
            var alreadyExisting = GetAllSymbolsInMainDocument(data).ToLookup(s => typeInfoProvider.GetKeyValue(s).Take(x => x.StringValue).Else(() => string.Empty));
            var respStrings = Registry.ReadStringArray(regKeyArticleResponsibility);

            var mergeEquipment = new AddIns.MergeEquipment.MergeEquipment(new TypeReadComparer(type => typeInfoProvider.GetKeyValue(type)),
                getDbKeyValue, 
                new ArticleChildsService(new ArticleMapper()));

            var res = mergeEquipment.GetMergedEquipment(occurrences, articles, syncedArticles, revitTypes, alreadyExisting, respStrings);

            // A lazy projection, so every enumeration calls createEquipmentVm again and yields new
            // containers. Rows with instances take instance info and the others take each type id.
            // A row without an article stays Revit-only.
            return res.Select(row => {
                var vm = createEquipmentVm();
                if (row.Instances.Any())
                    vm.SetRevitInfo(row.Instances);
                else
                    row.TypeIds.ForEach(t => vm.SetRevitInfo(t));
                if (row.Article != null)
                    vm.SetGaltenixInfo(row.Article, row.Occurrences);
                return vm;
            });
        }

        /// <summary>
        /// Element types from the default article categories of the main document. The conversion
        /// is lazy, so a failure surfaces when ToLookup enumerates the result.
        /// </summary>
        private static IEnumerable<ModelledItem> GetAllSymbolsInMainDocument(IRevitCommandData data)
        {
            return
                    RevitUtils.GetElementTypes(data.Document,
                                               RevitExternalArticleAttributeManager.GetDefaultCategories(data))
                              .OfType<ElementType>()
                              .Select(x => ModelledItemFactory.Create(x, data.Document.PathName)
                                                              .IfNotOK(error => { throw new ApplicationException(error); }));
        }
    }
}
