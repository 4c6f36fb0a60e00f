/*
 * Turns Revit equipment, planned articles and room occurrences into one container per merged row.
 * A RevitArticleSyncManager first matches the articles against the Revit element types. Types and
 * their instances are then wrapped as modelled items, and every element type in the main document
 * is grouped by its key value. These inputs go to MergeEquipmentImpl together with the
 * responsibility list read from the registry key. Any factory failure is thrown as an
 * ApplicationException, and the returned sequence is lazy, so containers are created anew each
 * time it is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Registry;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Addins.MergeEquipment;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;
using Autodesk.Revit.DB;
using Integration.Concepts;
using AddIns;
using AddIns.MergeEquipment;
using Infrastructure.Syntax;
namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class GetMergedEquipmentImpl
    {
        private readonly Func<IMergedEquipmentContainer> EquipmentVMFactory;
        private readonly IAttributeConfigurationPersisted ArticleAttributeConfiguration;
        private readonly Registry.IKey RegKeyArticleResponsibility;
        private readonly TypeInfoProvider typeInfoProvider;
        public GetMergedEquipmentImpl(Func<IMergedEquipmentContainer> equipmentVMFactory, IAttributeConfigurationPersisted articleAttributeConfiguration, Registry.IKey regKeyArticleResponsibility, TypeInfoProvider typeInfoProvider)
        {
            EquipmentVMFactory = equipmentVMFactory;
            ArticleAttributeConfiguration = articleAttributeConfiguration;
            RegKeyArticleResponsibility = regKeyArticleResponsibility;
            this.typeInfoProvider = typeInfoProvider;
        }
        public IEnumerable<IMergedEquipmentContainer> GetMergedEquipment(IRevitCommandData data, IEnumerable<RevitEquipmentListEntry> revitEquipment, IEnumerable<RoomArticleOccurrence> occurrences, IEnumerable<IAmPlannedArticleInAddOn> articles)
        {
            articles = articles.EnumeratedAndVerified("articles");
            // An existing List is reused instead of copied, because typeRevit is enumerated twice
            // below: once for the type list and once for the type tuples.
            var typeRevit = (revitEquipment as List<RevitEquipmentListEntry>) ?? revitEquipment.ToList();
            var list = typeRevit.Select(s => s.Type).ToList();
            var syncer = new RevitArticleSyncManager(ArticleAttributeConfiguration);
            var matchResult = syncer.SyncMatch(articles, list, data, false);
            // Gives the key value of a type as a string, read through the external attribute key
            // definition of the article configuration; it pairs each modelled type with that key
            // in the tuples below.
            Func<ElementType, string> getKeyValue = type => syncer.GetElementKeyValueAsString(new RevitArticle(type, false), ArticleAttributeConfiguration.ExternalAttributeKeyDefinition);

            // Shape per entry: ((modelled type, key string), modelled instances). The Select is
            // deferred, so a factory error surfaces only when the merger enumerates it.
            var types = typeRevit.Select(x => Tuple.Create(
                                Tuple.Create(ModelledItemFactory.Create(x.Type, data.Document.PathName).IfNotOK(error => {
                                                    throw new ApplicationException(error);
                                         }), getKeyValue(x.Type)),
                                x.Instances.Select(y => ModelledInstanceFactory.Create(y, data.Document.PathName).IfNotOK(error => {
                                                    throw new ApplicationException(error);
                                         }))));

            // The first part pairs each linked article with the modelled item of its matched Revit
            // element. The second part upcasts the articles found only on the Galtenix side to
            // IAmPlannedArticle.
            var articleTypes = Tuple.Create(
                                matchResult.Linked.Select(x => Tuple.Create<IAmPlannedArticle, ModelledItem>(x.GaltenixItem, ModelledItemFactory.Create(x.ExternalElement.RevitElement, data.Document.PathName).IfNotOK(error => {
                                                    throw new ApplicationException(error);
                                         }))),
                                matchResult.AllOnlyGaltenix.Select<IAmPlannedArticleInAddOn, IAmPlannedArticle>(a => a));

            // ToLookup runs at once, so every main-document symbol is built here and a factory
            // error throws at this point. Symbols that have no key value are grouped under the
            // empty string.
            var lookup = GetAllSymbolsInMainDocument(data).ToLookup(delegate(ModelledItem s)
            {
                return typeInfoProvider.GetKeyValue(s).Take(x => x.StringValue).Else(() => String.Empty);
            });

            var responsibilityList = RegKeyArticleResponsibility.ReadStringArray();
            // Types are compared through the same key-value function that the lookup uses, which
            // keeps matching and grouping consistent.
            var merger = new MergeEquipmentImpl(new TypeReadComparer(typeInfoProvider.GetKeyValue));
            // Occurrences are wrapped in PlannedOccurrenceExtended, and the cast back to that type
            // further down expects the merger to return these same wrapper objects.
            var mergedEquipment = merger.GetMergedEquipment(
                                                    occurrences.Select(x => PlannedOccurrenceExtended.Create(x)),
                                                    articles,
                                                    articleTypes,
                                                    types,
                                                    lookup,
                                                    responsibilityList);
			var result =  mergedEquipment.Select(row => {
                var equipmentViewModel = EquipmentVMFactory();
                // Instance information takes priority; the type ids are applied one by one only
                // when a row has no instances.
                if (row.Instances.Any())
                {
                    equipmentViewModel.SetRevitInfo(row.Instances);
                } else
                {
                    row.TypeIds.ForEach(t => equipmentViewModel.SetRevitInfo(t));
                }
                // Rows without an article carry Revit data only. Otherwise the article is cast to
                // the add-in interface, which throws if the merger returns a different
                // implementation.
                if (row.Article != null)
                {
                    equipmentViewModel.SetGaltenixInfo((IAmPlannedArticleInAddOn)row.Article, row.Occurrences.Cast<PlannedOccurrenceExtended>().Select(o => o.Source));
                }
                return equipmentViewModel;
            });
			return result;
        }
        private static IEnumerable<ModelledItem> GetAllSymbolsInMainDocument(IRevitCommandData data)
        {
            // OfType drops any result of GetElementTypes that is not an ElementType before each
            // element is wrapped for the main document's path.
            return (from x in RevitUtils.GetElementTypes(data.Document, RevitExternalArticleAttributeManager.GetDefaultCategories(data)).OfType<ElementType>()
                    select ModelledItemFactory.Create(x, data.Document.PathName).IfNotOK(error => {
                                                    throw new ApplicationException(error);
							             })) ;
        }
    }
}
