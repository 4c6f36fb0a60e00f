/*
 * Reads, creates, copies, re-quantifies and deletes occurrences that belong to a real room. Each
 * incoming IAmPlannedOccurrence is turned into a domain Occurrence through the resolver, changed
 * in memory and written back through the persister. Occurrences read from the database are wrapped
 * by Encapsulate into OccurrenceSyncItem objects. Every read passes the lazily built
 * LoadedAttributes set, which includes the sub-article count attribute that Encapsulate needs to
 * set HasSubArticles. Copy does not use the persister: it calls a database function through the
 * SQL executer and then reloads the new row by its id.
 */
using System.Collections.Generic;
using System.Linq;
using AddIns;
using Domain;
using Domain.Services;
using Domain.Services.EquipmentLists;
using Frontend.Infrastructure;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Syntax;
using Languages;
using Torvoza.Galtenix.Addins;
using Torvoza.Galtenix.Addins.Repositories;
using Torvoza.Galtenix.Services.Domain;

namespace Torvoza.Galtenix.Classes
{
    using Language = Languages.Language;
    public class StorageOccurrence : IStorageOccurrence, IStorageAnyOccurrence
    {
        private readonly ReaderOccurrence reader;
        /// <summary>
        /// Maps a wrapped occurrence back to the domain Occurrence that is changed and then saved
        /// or deleted through the persister.
        /// </summary>
        private readonly ICanResolve<IAmPlannedOccurrence, global::Domain.Occurrence> resolver;
        private readonly ICreateOccurrenceService serviceCreate;
        private readonly IOccurrenceRoomService serviceAddToRoom;
        /// <summary>
        /// Used only after creation, to re-read the new occurrence with LoadedAttributes.
        /// </summary>
        private readonly IDbItemBuilder<global::Domain.Occurrence> readerRoomOccurrence;
        private readonly EquipmentListTypeService serviceEquipmentListType;
        private readonly IDbItemPersister<global::Domain.Occurrence> persister;
        private readonly IItemPropertyMapper<global::Domain.Occurrence> mapperRoomOccurrence;
        private readonly ISqlExecuter sqlExecuter;
        private readonly IUserPermission currentUser;
        /// <summary>
        /// Passed to every fetch by room, but not to the fetch by quantity id.
        /// </summary>
        private readonly LoadOccurrencesFilter filter;
        private readonly IList<IAttributeDefinition> extraAttributes;
        /// <summary>
        /// Null until LoadedAttributes is first read, then holds the cached list.
        /// </summary>
        private List<AttributeDefinition> loadedAttributes;

        public StorageOccurrence(ReaderOccurrence readerOccurrence,
            ICanResolve<IAmPlannedOccurrence, global::Domain.Occurrence> resolver,
            ICreateOccurrenceService serviceCreate,
            IOccurrenceRoomService serviceAddToRoom,
            IDbItemBuilder<global::Domain.Occurrence> readerRoomOccurrence,
            EquipmentListTypeService serviceEquipmentListType,
            IItemPropertyMapper<global::Domain.Occurrence> mapperRoomOccurrence,
            IDbItemPersister<global::Domain.Occurrence> persister,
            ISqlExecuter sqlExecuter,
            IUserPermission currentUser,
            LoadOccurrencesFilter filter,
            Integration.Concepts.IAttributeConfiguration config)
        {
            reader = readerOccurrence;
            this.readerRoomOccurrence = readerRoomOccurrence;
            this.serviceEquipmentListType = serviceEquipmentListType;
            this.resolver = resolver;
            this.filter = filter;
            this.currentUser = currentUser;
            // Kept as IAttributeDefinition entries. LoadedAttributes later casts each one to
            // AttributeDefinition, so an entry of another type fails there with
            // InvalidCastException.
            this.extraAttributes = config.AllGaltenixDbAttributes.EnumeratedAndVerified(nameof(config.AllGaltenixDbAttributes));
            this.sqlExecuter = sqlExecuter;
            this.serviceCreate = serviceCreate;
            this.serviceAddToRoom = serviceAddToRoom;
            this.persister = persister;
            this.mapperRoomOccurrence = mapperRoomOccurrence;
        }

        /// <summary>
        /// Properties to read from the db
        /// </summary>
        protected IReadOnlyCollection<AttributeDefinition> LoadedAttributes
        {
            get
            {
                // The list is built once, and every later call returns the same cached instance.
                if (loadedAttributes != null)
                {
                    return loadedAttributes;
                }

                loadedAttributes = new List<AttributeDefinition>();
                // The order is the configured extra attributes, then all properties of the Owner
                // and Priority related mappers, then the sub-article count attribute.
                loadedAttributes.AddRange(this.extraAttributes.Cast<AttributeDefinition>());
                loadedAttributes.AddRange(this.mapperRoomOccurrence.GetRelatedMapper(x => x.Owner).GetAllProperties());
                loadedAttributes.AddRange(this.mapperRoomOccurrence.GetRelatedMapper(x => x.Priority).GetAllProperties());
                loadedAttributes.Add(AttributeDefinitionNumberOfSubArticles);
                return loadedAttributes;
            }
        }

        /// <summary>
        /// Looked up again on each access. Encapsulate reads this attribute's value to decide
        /// HasSubArticles.
        /// </summary>
        protected AttributeDefinition AttributeDefinitionNumberOfSubArticles
            => this.mapperRoomOccurrence.GetPropertyRecursiveById("article_id_no_sub_articles");

        /// <summary>
        /// The cast assumes a Room, so any other AbstractRoom throws InvalidCastException.
        /// StorageAnyOccurrence only forwards Room instances here.
        /// </summary>
        public IEnumerable<IAmPlannedOccurrence> FetchFromDb(global::Domain.AbstractRoom abstractRoom)
            => reader.FetchByRoom((global::Domain.Room)abstractRoom, LoadedAttributes, filter).Select(o => Encapsulate(o));

        /// <summary>
        /// Retrieves the occurrence for a given database id
        /// </summary>
        public Maybe<IAmPlannedOccurrence> FetchFromDb(int quantityId)
            => reader.FetchByQuantityId(quantityId, LoadedAttributes).Take(o => Encapsulate(o));

        /// <summary>
        /// Creates a new Occurrence
        /// </summary>
        public Result<IAmPlannedOccurrence> CreateOccurrence(global::Domain.Article article, global::Domain.AbstractRoom abstractRoom, int quantity)
        {
            // Three steps run in order, and the first one that fails returns its error. It creates
            // the occurrence for the article, picks an equipment list for the room and the
            // article's responsibility code, then links the occurrence to the room on that list.
            var room = (global::Domain.Room)abstractRoom;
            var addedOcc = serviceCreate.AddSaveOccurrence(article.Id, quantity);
            if (addedOcc == null)
            {
                return Result<IAmPlannedOccurrence>.Error(Language.GetLang("LANG_FAILED_TO_CREATE_OCCURRENCE"));
            }

            var locType = serviceEquipmentListType.GetBestListToAddTo(room, article.ResponsibilityCode);
            if (locType == null)
            {
                return Result<IAmPlannedOccurrence>.Error(Language.GetLang("LANG_NO_EQUIPMENT_LIST"));
            }

            var occ = serviceAddToRoom.SetRoomRelationForOccurrence(addedOcc, room, locType.Id);
            if (!occ.HasValue)
            {
                return Result<IAmPlannedOccurrence>.Error(occ.Exception);
            }

            // Reload refreshes the linked occurrence with LoadedAttributes so that Encapsulate can
            // read the sub-article count.
            readerRoomOccurrence.Reload(occ.Value, LoadedAttributes);
            return Result.OK(Encapsulate(occ.Value));
        }

        public Result<IAmPlannedOccurrence> Copy(IAmPlannedOccurrence source, global::Domain.AbstractRoom room, int newQuantity, int newExistingQuantity)
        {
            var item = resolver.Resolve(source);
            int newQuantityId;

            // The keys match the :p_ placeholders in the query below.
            var queryParams = new Dictionary<string, object>
            {
                { "p_qid", item.Id },
                { "p_qty", newQuantity },
                { "p_exist_qty", newExistingQuantity },
            };

            // The database function performs the copy and returns the new quantity id in the
            // column new_qty_id.
            using (ISqlEnumerableResult result = sqlExecuter.ExecuteQuery($"SELECT copy_article_occurrence_by_occurrence_id(:p_qid, :p_qty, :p_exist_qty) AS new_qty_id", queryParams))
            {
                // A failed query and a query that returns no row both end here, returning the
                // executer's error text.
                if (!result.Success || result.EOF)
                {
                    return Result<IAmPlannedOccurrence>.Error(result.Error.ToString());
                }

                newQuantityId = result.FieldGetIntByName("new_qty_id");
            }

            // The copy is re-read by its new id so the caller gets a wrapped occurrence with
            // LoadedAttributes. If it cannot be found, the error message is formatted with the new
            // id and the requested quantity.
            return FetchFromDb(newQuantityId)
                .Take(x => Result.OK(x))
                .Else(() => Result<IAmPlannedOccurrence>.Error(
                    string.Format(Language.GetLang("LANG_UNABLE_TO_RELOAD_THE_OCCURRENCE"), newQuantityId, newQuantity)));
        }

        /// <summary>
        /// Change the quantity and existing quantity value for an occurrence.
        /// </summary>
        public bool ChangeQuantity(IAmPlannedOccurrence target, int newQuantity, int newExistingQuantity)
        {
            // Both counts are set on the resolved domain object before a single save, and the
            // persister's success flag is returned.
            var occ = resolver.Resolve(target);
            occ.Quantity = newQuantity;
            occ.ExistingQuantity = newExistingQuantity;
            return persister.Save(occ);
        }

        /// <summary>
        /// Adjust the quantity of the occurrence and update Db
        /// </summary>
        /// <param name="occurrence">Occurrence to be updated.</param>
        /// <param name="newCount">The counted quantity changes</param>
        /// <returns>Result indicating: Success = true, Error = null, Result = occurrence updated with number of original occurrence count or 
        ///          Success = false, Error = SaveItemFailed, Result = default(DomainOccurrence)</returns>
        public Result<IAmPlannedOccurrence> AdjustDbQuantity(IAmPlannedOccurrence occurrence, int newCount)
        {
            // Only Quantity changes here and ExistingQuantity is left as loaded. On success the
            // same domain object is wrapped again.
            var domain = resolver.Resolve(occurrence);
            domain.Quantity = newCount;
            if (persister.Save(domain))
            {
                return Result.OK(Encapsulate(domain));
            }

            return Result<IAmPlannedOccurrence>.Error(Language.GetLang("LANG_UNABLE_TO_UPDATE_GALTENIX_WITH_QUANTITY"));
        }

        /// <summary>
        /// Delete the occurrence from Galtenix DB
        /// </summary>
        /// <param name="dbItem">Occurrence to be deleted</param>
        public bool DeleteOccurrence(IAmPlannedOccurrence dbItem) => persister.Delete(resolver.Resolve(dbItem));

        /// <summary>
        /// Adjust the quantity of the occurrences and update the database
        /// </summary>
        /// <param name="occrs">Occurrences to be updated</param>
        /// <param name="quantity">The counted quantity changes</param>
        /// <param name="remaining">Remaining list of occurrences that did not update the schema.</param>
        /// <returns><code>true</code> if all occurrences were successfully updated, otherwise false</returns>
        public bool TryUpdateQuantity(IEnumerable<IAmPlannedOccurrence> occrs, int quantity, out IEnumerable<IAmPlannedOccurrence> remaining)
        {
            // Each input is paired with its resolved domain object. ToList forces every resolution
            // up front, so the later passes reuse the same objects.
            var items = occrs.Select(x => new { Read = x, Write = resolver.Resolve(x) }).ToList();
            var toBeRemoved = new List<global::Domain.Occurrence>();

            // An empty input also satisfies All and throws here, before the quantity is checked.
            if (items.All(o => o.Write.IsReadOnly(currentUser)))
            {
                throw new System.InvalidOperationException("The occurrences is not deletable.");
            }

            if (quantity < 1)
            {
                throw new System.ArgumentOutOfRangeException("quantity", "Can not set quantity to less than 1. Use Delete instead");
            }

            var success = true;

            // diffQuantity is the requested total minus the current total. For example, quantities
            // 3 and 2 give +2 for a quantity of 7 and -3 for a quantity of 2.
            var diffQuantity = quantity - items.Sum(o => o.Write.Quantity);
            if (diffQuantity == 0)
            {
                throw new System.ArgumentOutOfRangeException("quantity", "The count is the same");
            }
            else if (diffQuantity > 0)
            {
                // An increase goes entirely to the first editable occurrence: with 3 and 2 and a
                // target of 7, the 3 becomes 5 and is saved. If no occurrence is editable, nothing
                // changes and success is false.
                var addInQuantity = items.FirstOrDefault(o => !o.Write.IsReadOnly(currentUser));
                if (addInQuantity != null)
                {
                    addInQuantity.Write.Quantity += diffQuantity;
                    success &= persister.Save(addInQuantity.Write);
                }
                else
                {
                    success = false;
                }
            }
            else if (diffQuantity < 0)
            {
                int remainQuantity = diffQuantity * -1;

                var editableOccurrences = items.Select(o => o.Write).Where(o => !o.IsReadOnly(currentUser)).ToList();

                // Read-only occurrences are never reduced, so a decrease larger than the editable
                // total fails without changing anything.
                if (editableOccurrences.Sum(o => o.Quantity) < remainQuantity)
                {
                    success = false;
                }
                else
                {
                    // Editable occurrences are used in order. One larger than the remainder is
                    // reduced and saved; otherwise it is deleted and its whole quantity is
                    // subtracted. For example, editable 3 and 2 with a remainder of 3 deletes the
                    // 3 and stops at 0, leaving the 2 untouched.
                    while (remainQuantity > 0 && editableOccurrences.Any())
                    {
                        var occ = editableOccurrences.First();

                        if (occ.Quantity > remainQuantity)
                        {
                            occ.Quantity -= remainQuantity;
                            // If the save fails, the remainder is unchanged and the occurrence is
                            // still dropped from the list below, so the loop tries the next one
                            // with the same remainder.
                            if (persister.Save(occ))
                            {
                                remainQuantity = 0;
                            }
                        }
                        else
                        {
                            var qty = occ.Quantity;
                            if (persister.Delete(occ))
                            {
                                remainQuantity -= qty;
                                toBeRemoved.Add(occ);
                            }
                        }

                        // Each occurrence is visited at most once, so the loop runs at most once
                        // per editable occurrence.
                        editableOccurrences.Remove(occ);
                    }

                    // success becomes false if failed saves or deletes left part of the decrease
                    // unapplied.
                    success &= remainQuantity == 0;
                }
            }

            // Only occurrences that were actually deleted drop out. The result is evaluated lazily
            // from items and toBeRemoved.
            remaining = items.Where(x => !toBeRemoved.Contains(x.Write)).Select(x => x.Read);
            return success;
        }

        /// <summary>
        /// Deletes a list of occurrences
        /// </summary>
        /// <param name="toBeDeleted">List of occurrencs to be deleted</param>
        /// <param name="remaining">List of occurrences which failed on deletion</param>
        /// <returns><code>true</code> if all where deleted, otherwise false</returns>
        public bool TryDeleteAll(IEnumerable<IAmPlannedOccurrence> toBeDeleted, out IEnumerable<IAmPlannedOccurrence> remaining)
        {
            var success = true;
            IList<IAmPlannedOccurrence> readOnlyItems = new List<IAmPlannedOccurrence>();
            // Resolution is deferred until the foreach enumerates this query.
            var wrItems = toBeDeleted.Select(x => new { Read = x, Write = resolver.Resolve(x) });

            foreach (var item in wrItems)
            {
                // A failed delete does not stop the loop. Each failure is collected and the
                // remaining items are still attempted.
                if (!persister.Delete(item.Write))
                {
                    readOnlyItems.Add(item.Read);
                    success = false;
                }
            }

            remaining = readOnlyItems;

            return success;
        }

        protected IAmPlannedOccurrence Encapsulate(global::Domain.Occurrence occurrence)
        {
            // A missing count is treated as zero, so HasSubArticles is true only when the stored
            // count is above zero.
            var subArticleCount = (int?)occurrence.GetValue(AttributeDefinitionNumberOfSubArticles);
            return new OccurrenceSyncItem(occurrence) { HasSubArticles = (subArticleCount ?? 0) > 0 };
        }
    }
}
