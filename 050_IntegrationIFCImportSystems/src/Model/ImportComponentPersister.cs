/*
 * Writes imported IFC objects into the domain store as occurrences and updates their data.
 * ImportComponent resolves or creates the article, creates one occurrence whose count is the
 * number of IFC instances, and records their GlobalIds against it; UpdateGuids records GlobalIds
 * for a component that already exists. SetSystemMembership links an occurrence to a system and can
 * mark that system as primary. The two attribute setters turn attribute id strings into
 * AttributeDefinitions, reload the item with those attributes and save the new values.
 */
using Ifc.Base.IfcClasses;

namespace Integration.IFCImport.Systems.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;


    using Domain;
    using Domain.Services;
    using Domain.Services.Systems;

    using Infrastructure.Extensions;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;
    using Infrastructure.ORM.Property.Mapper;


    public class ImportComponentPersister : IImportComponentPersister
    {
        private readonly ICreateOccurrenceService createOccurrenceService;
        private readonly IOccurrenceIfcGuidPersister guidPersister;
        private readonly IImportArticlePersister articlePersister;
        private readonly IPrimarySystemService primarySystemService;
        /// <summary>
        /// Used to look up the system classification; the component classification instead goes
        /// through the cache manager passed to ImportComponent.
        /// </summary>
        private readonly IClassificationEntryCacheManager systemClassificationCache;
        private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;
        private readonly IDbItemBuilderFactory dbItemMapperBuilderFactory;

        public ImportComponentPersister(
            ICreateOccurrenceService createOccurrenceService, 
            IOccurrenceIfcGuidPersister guidPersister,
            IImportArticlePersister articlePersister,
            IPrimarySystemService primarySystemService,
            IClassificationEntryCacheManager systemClassificationCache,
            IItemPropertyMapperFactory itemPropertyMapperFactory,
            IDbItemBuilderFactory dbItemMapperBuilderFactory)
        {
            this.guidPersister = guidPersister;
            this.articlePersister = articlePersister;
            this.primarySystemService = primarySystemService;
            this.systemClassificationCache = systemClassificationCache;
            this.createOccurrenceService = createOccurrenceService;
            this.itemPropertyMapperFactory = itemPropertyMapperFactory;
            this.dbItemMapperBuilderFactory = dbItemMapperBuilderFactory;
        }
        
        /// <summary>
        /// Returns null when the occurrence service gives back no occurrence, and in that case no
        /// GUIDs are stored. selectedArticle must be non-null, since its Article is read before any
        /// check.
        /// </summary>
        public IImportComponent ImportComponent(IImportArticle selectedArticle, IImportComponentClassification classification, IEnumerable<IfcObject> instances, IClassificationEntryCacheManager classificationCacheManger, IImportSystemClassification systemClassification, IImportComponentPersisterLogger logger)
        {
            if (instances == null)
            {
                throw new ArgumentNullException("instances");
            }

            // Materialises the sequence once so the Count and Select below do not enumerate a lazy
            // source twice.
            instances = instances as IList<IfcObject> ?? instances.ToList();

            Article article = selectedArticle.Article;

            // With no existing article a new one is created from the selected name and whichever
            // classification entries can be resolved; a missing component or system classification
            // is passed on as null.
            if (article == null)
            {
                ClassificationEntry component = null;
                if (classification != null)
                {
                    component = classificationCacheManger.GetClassificationEntryByCode(classification.Classification);
                }

                ClassificationEntry system = null;
                if (systemClassification != null)
                {
                    system = this.systemClassificationCache.GetClassificationEntryByCode(systemClassification.Code);    
                }

                article = articlePersister.ImportArticle(selectedArticle.Name, component, system, logger);
            }

            // The instance count becomes the occurrence's count, e.g. three IFC objects give one
            // occurrence created with 3.
            Occurrence occurrence = this.createOccurrenceService.AddSaveOccurrence(article, instances.Count());
            if (occurrence != null)
            {
                // GlobalIds are stored as strings keyed by the new occurrence's id, which exists
                // only after AddSaveOccurrence has returned.
                this.guidPersister.StoreInDb(occurrence.Id, instances.Select(x => x.GlobalId.ToString()));
                // The classification interface passed in is kept rather than the looked-up entry,
                // so a null classification yields a component whose code reads "<NA>".
                return new ImportComponent(occurrence, classification);
            }
            return null;
        }

        public void UpdateGuids(IImportComponent component, IEnumerable<IfcObject> instances)
        {
            if (instances == null)
            {
                throw new ArgumentNullException("instances");
            }

            instances = instances as IList<IfcObject> ?? instances.ToList();
            // Stores the GlobalIds under the existing component's id without creating an
            // occurrence or article.
            this.guidPersister.StoreInDb(component.Id, instances.Select(x => x.GlobalId.ToString()));
        }

        public void SetSystemMembership(IImportComponent component, IImportSystem inSystem, bool primary)
        {
            DbItemPersister<Occurrence> persister = new DbItemPersister<Occurrence>(null);
            Occurrence occurrence = component.Occurrence;
            System system = inSystem.System;

            // Initialises the membership list on first use so there is a list to add the system
            // to.
            if (occurrence.MemberOfSystems == null)
            {
                occurrence.MemberOfSystems = new List<System>();
            }

            occurrence.MemberOfSystems.AddUnique(system);
            // The membership is saved before the primary system is set, and the occurrence is
            // saved a second time afterwards so the primary change is persisted as well.
            persister.Save(occurrence);

            if (primary)
            {
                this.primarySystemService.SetPrimarySystem(occurrence, system);
                persister.Save(occurrence);
            }
        }

        public void SetOccurrenceAttributeValues(Occurrence occurrence, Dictionary<string, object> attributeIdsAndValues)
        {
            IItemPropertyMapper<Occurrence> propertyMapper = itemPropertyMapperFactory.Get<Occurrence>();

            Dictionary<AttributeDefinition, object> attributeDefintionAndValue = new Dictionary<AttributeDefinition, object>();
            foreach (KeyValuePair<string, object> attributeIdAndValue in attributeIdsAndValues)
            {
                AttributeDefinition attributeDefinition;
                propertyMapper.TryGetPropertyRecursiveById(attributeIdAndValue.Key, out attributeDefinition);
                // Ids the mapper cannot resolve leave attributeDefinition null and are dropped
                // silently; if two ids resolve to the same definition, Dictionary.Add throws
                // ArgumentException.
                if (attributeDefinition != null)
                {
                    attributeDefintionAndValue.Add(attributeDefinition, attributeIdAndValue.Value);
                }
            }

            DbItemBuilder<Occurrence> dbItemMapperBuilder = dbItemMapperBuilderFactory.Get<Occurrence>();
            // Reloads the occurrence by id with only the resolved attributes, and the values are
            // then set on and saved through this reloaded instance.
            occurrence = (Occurrence)dbItemMapperBuilder
                .WithAttributes(attributeDefintionAndValue.Keys)
                .GetItem(occurrence.Id);

            DbItemPersister<Occurrence> persister = new DbItemPersister<Occurrence>(null);
            attributeDefintionAndValue.ForEach(av => occurrence.SetValue(av.Key, av.Value));
            persister.Save(occurrence);
        }

        /// <summary>
        /// Follows the same steps as SetOccurrenceAttributeValues for an Article: unresolved ids
        /// are skipped, the article is reloaded by id with the resolved attributes, and the values
        /// are set and saved.
        /// </summary>
        public void SetArticleAttributeValues(Article article, Dictionary<string, object> attributeIdsAndValues)
        {
            IItemPropertyMapper<Article> propertyMapper = itemPropertyMapperFactory.Get<Article>();

            Dictionary<AttributeDefinition, object> attributeDefintionAndValue = new Dictionary<AttributeDefinition, object>();
            foreach (KeyValuePair<string, object> attributeIdAndValue in attributeIdsAndValues)
            {
                AttributeDefinition attributeDefinition;
                propertyMapper.TryGetPropertyRecursiveById(attributeIdAndValue.Key, out attributeDefinition);
                if (attributeDefinition != null)
                {
                    attributeDefintionAndValue.Add(attributeDefinition, attributeIdAndValue.Value);
                }
            }

            DbItemBuilder<Article> dbItemMapperBuilder = dbItemMapperBuilderFactory.Get<Article>();
            article = (Article)dbItemMapperBuilder
                .WithAttributes(attributeDefintionAndValue.Keys)
                .GetItem(article.Id);

            DbItemPersister<Article> persister = new DbItemPersister<Article>(null);
            attributeDefintionAndValue.ForEach(av => article.SetValue(av.Key, av.Value));
            persister.Save(article);
        }
    }
}
