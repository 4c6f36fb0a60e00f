/*
 * Loads, creates, changes and deletes the template occurrences of a room template. Each loaded or
 * saved TemplateOccurrence is returned wrapped in a TemplateOccurrenceContainer as an
 * IAmPlannedOccurrence. Reads go through the reader with the RequiredAttributes set. Writes first
 * map the planned occurrence back to its TemplateOccurrence through the resolver and then go
 * through the persister. Filter flags passed at construction narrow what FetchFromDb loads. Rooms
 * are cast to RoomTemplate, so other room types throw InvalidCastException.
 */
namespace Torvoza.Galtenix.Classes
{
    using Addins;
    using Addins.Repositories;
    using AddIns;
    using Domain;
    using Domain.Services;
    using Domain.Services.EquipmentLists;
    using Domain.Validations;
    using Frontend.WPF;
    using Infrastructure;
    using Infrastructure.Extensions;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;
    using Infrastructure.ORM.Filter;
    using Infrastructure.ORM.Persistence;
    using Infrastructure.ORM.Property.Mapper;
    using Infrastructure.Syntax;
    using Integration.Concepts;
    using Library;
    using Torvoza.Galtenix.Library;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Access storage to load and manipulate galtenix template occurrences.
    /// </summary>
    public class StorageTemplateOccurrence
    {
        private readonly ICanResolve<IAmPlannedOccurrence, TemplateOccurrence> resolver;

        private readonly IDbItemBuilder<TemplateOccurrence> reader;

        private readonly IDbItemPersister<TemplateOccurrence> persister;

        private readonly IItemPropertyMapper<TemplateOccurrence> mapper;

        private readonly ICreateTemplateOccurrenceService serviceCreate;

        private readonly EquipmentListTypeService serviceEquipmentList;

        private readonly IUserPermission currentUser;

        private readonly LoadOccurrencesFilter filter;

        private readonly Lazy<IAttributeConfiguration> config;

        private List<AttributeDefinition> requiredAttributes;

        public StorageTemplateOccurrence(
            IDbItemBuilder<TemplateOccurrence> reader,
            ICreateTemplateOccurrenceService serviceCreate,
            EquipmentListTypeService serviceEquipmentList,
            IDbItemPersister<TemplateOccurrence> persister,
            IItemPropertyMapper<TemplateOccurrence> mapper,
            ICanResolve<IAmPlannedOccurrence, TemplateOccurrence> resolver,
            IUserPermission currentUser,
            LoadOccurrencesFilter filter,
            Lazy<IAttributeConfiguration> config)
        {
            this.reader = reader;
            this.serviceCreate = serviceCreate;
            this.serviceEquipmentList = serviceEquipmentList;
            this.mapper = mapper;
            this.currentUser = currentUser;
            this.filter = filter;
            this.config = config;
            this.resolver = resolver;
            this.persister = persister;
        }

        /// <summary>
        /// Built on first access and then reused. It holds every database attribute from the
        /// configuration, plus the equipment list type and the sub-article count. AddUnique keeps
        /// those two from being added twice.
        /// </summary>
        protected IReadOnlyCollection<AttributeDefinition> RequiredAttributes
        {
            get
            {
                if (this.requiredAttributes != null)
                {
                    return this.requiredAttributes;
                }

                this.requiredAttributes = new List<AttributeDefinition>();

                // The Lazy configuration is first evaluated here.
                this.requiredAttributes.AddRange(this.config.Value.AllGaltenixDbAttributes.Cast<AttributeDefinition>());

                this.requiredAttributes.AddUnique(this.mapper.GetProperty(x => x.EquipmentListType));

                this.requiredAttributes.AddUnique(this.AttributeDefinitionNumberOfSubArticles);

                return this.requiredAttributes;
            }
        }

        protected AttributeDefinition AttributeDefinitionNumberOfSubArticles
        {
            get
            {
                // Looked up on every access rather than cached.
                return this.mapper.GetPropertyRecursiveById("article_id_no_sub_articles");
            }
        }

        public IEnumerable<IAmPlannedOccurrence> FetchFromDb(global::Domain.AbstractRoom abstractRoom)
        {
            var roomTemplate = (RoomTemplate)abstractRoom;
            // Always restricts the load to occurrences of this room template.
            var filterBase = Infrastructure.ORM.DbFilter.For<TemplateOccurrence>(x => x.Where(o => o.RoomTemplate).IsEqualTo(roomTemplate.Id));

            Infrastructure.ORM.DbFilter filterOption = null;

            if (this.filter.HasFlag(LoadOccurrencesFilter.HideNotToBeModeled))
            {
                // With no flags set, filterOption stays null. When both flags are set, the
                // sub-article filter is combined with the modeled-article filter.
                filterOption = Infrastructure.ORM.DbFilter.For<TemplateOccurrence>(x => x.Where(o => o.Article.ToBeModeled).IsTrue());
            }

            if (this.filter.HasFlag(LoadOccurrencesFilter.HideSubArticles))
            {
                filterOption = Infrastructure.ORM.DbFilter.And(filterOption, TemplateOccurrenceFilters.GetNoSubArticlesFilter());
            }

            var filter = Infrastructure.ORM.DbFilter.And(filterBase, filterOption);

            // Select is deferred, so occurrences are wrapped each time the result is enumerated,
            // and each enumeration yields new containers.
            return this.reader.GetItems(this.RequiredAttributes, filter).Select(o => this.Encapsulate(o));
        }

        public Result<IAmPlannedOccurrence> CreateOccurrence(global::Domain.Article article, global::Domain.AbstractRoom abstractRoom, int quantity)
        {
            // Chooses the equipment list by the article's responsibility code. Without one, an
            // error is returned and nothing is saved.
            var list = this.serviceEquipmentList.GetBestListToAddTo((RoomTemplate)abstractRoom, article.ResponsibilityCode);
            if (list == null)
            {
                return Result<IAmPlannedOccurrence>.Error(Languages.Language.GetLang("LANG_NO_EQUIPMENT_LIST"));
            }

            var occurrence = this.serviceCreate.CreateUnsavedTemplateOccurrence(article, new Quantity(quantity), (RoomTemplate)abstractRoom, list);

            if (!this.persister.Save(occurrence))
            {
                return Result<IAmPlannedOccurrence>.Error(Languages.Language.GetLang("LANG_CREATE_OCCURRENCE_FAILED"));
            }

            // Reloads the saved item with the required attributes, so Encapsulate can read the
            // sub-article count from the database.
            this.reader.Reload(occurrence, this.RequiredAttributes);
            return Result.OK(this.Encapsulate(occurrence));
        }

        public bool ChangeQuantity(IAmPlannedOccurrence target, int newQuantity, int newExistingQuantity)
        {
            // Sets both quantity fields and returns the persister's save result.
            var occurrence = this.resolver.Resolve(target);
            occurrence.Quantity = newQuantity;
            occurrence.ExistingQuantity = newExistingQuantity;
            return this.persister.Save(occurrence);
        }

        public Result<IAmPlannedOccurrence> AdjustDbQuantity(IAmPlannedOccurrence occurrence, int newCount)
        {
            var dbItem = this.resolver.Resolve(occurrence);
            // Only Quantity changes here; the existing quantity is left as it was.
            dbItem.Quantity = newCount;

            if (this.persister.Save(dbItem))
            {
                return Result.OK(this.Encapsulate(dbItem));
            }

            return Result<IAmPlannedOccurrence>.Error(Languages.Language.GetLang("LANG_UNABLE_TO_UPDATE_GALTENIX_WITH_QUANTITY"));
        }

        public bool DeleteOccurrence(IAmPlannedOccurrence dbItem)
        {
            return this.persister.Delete(this.resolver.Resolve(dbItem));
        }

        public bool TryDeleteAll(IEnumerable<IAmPlannedOccurrence> toBeDeleted, out IEnumerable<IAmPlannedOccurrence> remaining)
        {
            bool result = true;
            IList<IAmPlannedOccurrence> remainingList = new List<IAmPlannedOccurrence>();
            // Each item is resolved before deletion. A failed delete does not stop the loop. Its
            // original planned occurrence goes into remaining and the result becomes false. Empty
            // input returns true with nothing remaining.
            foreach (var p in toBeDeleted.Select(x => new { Read = x, Write = this.resolver.Resolve(x) }))
            {
                if (!this.persister.Delete(p.Write))
                {
                    remainingList.Add(p.Read);
                    result = false;
                }
            }

            remaining = remainingList;
            return result;
        }

        protected IAmPlannedOccurrence Encapsulate(TemplateOccurrence occurrence)
        {
            // The sub-article count is unboxed as int, and any count above zero marks the wrapper
            // as having sub-articles.
            return new TemplateOccurrenceContainer(occurrence, this.currentUser) { HasSubArticles = (int)occurrence.GetValue(this.AttributeDefinitionNumberOfSubArticles) > 0 };
        }
    }
}
