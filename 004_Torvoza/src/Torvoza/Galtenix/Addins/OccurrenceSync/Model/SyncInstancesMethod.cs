using System;
using System.Collections.Generic;
using System.Linq;
using AddIns;
using Domain;
using Infrastructure.ORM.Attribute;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model.SyncInstancesMethod;
using Torvoza.Galtenix.Classes;
using IExternalItem = Integration.Concepts.Model.IExternalItem;
using AbstractRoom = Domain.AbstractRoom;
using Article = Domain.Article;
using Room = Domain.Room;
using AttributeConfigurationElementDirection = Integration.Concepts.AttributeConfigurationElementDirection;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    /// <summary>
    ///     Provides functionality for synchronizing matched instances and occurrences.
    /// </summary>
    /// <typeparam name="TExternalInstance">A type of the instance (can be Revit, AllPlan or other CAD instances).</typeparam>
    /// <typeparam name="TExternalArticle">A type of the article instance (in Revit it is FamilyType, in AllPlan - AttributedObjectClass from Scheme Catalog).</typeparam>
    /// <typeparam name="TExternalRoom">A type of the room instance (in Revit it is Level, in AllPlan - Storey).</typeparam>
    public class SyncInstancesMethod<TExternalInstance, TExternalArticle, TExternalRoom>
        where TExternalInstance : class, IExternalItem, IHaveCategory
        where TExternalArticle : class, IExternalItem
        where TExternalRoom : class, IExternalItem
    {
        /// <summary>
        ///     Provides access to a model. Gets external instances and allows to delete/move instances.
        /// </summary>
        private readonly IModelInstancesMethodsProvider<TExternalInstance, TExternalArticle, TExternalRoom>
            modelMethodsProvider;

        /// <summary>
        ///     Provides access to the planned occurrence's synchronization mechanism. Allows to copy custom parameters from a CAD instance to galteNix planned occurrences.
        /// </summary>
        private readonly IAddonOccurrenceSyncer<TExternalInstance> occurrenceSyncer;

        /// <summary>
        ///     Provides an access to the model and controls the way occurrences are linked to instances.
        /// </summary>
        private readonly IPlannedOccurrenceStorageInModel occurrenceServiceProviderInModel;

        /// <summary>
        ///     Creates new instance of the class that synchronizes matched instances and occurrences.
        /// </summary>
        /// <param name="modelMethodsProvider">Provides access to a model. Gets external instances and allows to delete/move instances.</param>
        /// <param name="occurrenceSyncer">Provides access to the planned occurrence's synchronization mechanism. Allows to copy custom parameters from a CAD instance to galteNix planned occurrences.</param>
        /// <param name="occurrenceServiceProviderInModel">Provides an access to the model and controls the way occurrences are linked to instances.</param>
        public SyncInstancesMethod(
            IModelInstancesMethodsProvider<TExternalInstance, TExternalArticle, TExternalRoom> modelMethodsProvider,
            IAddonOccurrenceSyncer<TExternalInstance> occurrenceSyncer,
            IPlannedOccurrenceStorageInModel occurrenceServiceProviderInModel)
        {
            this.modelMethodsProvider = modelMethodsProvider;
            this.occurrenceSyncer = occurrenceSyncer;
            this.occurrenceServiceProviderInModel = occurrenceServiceProviderInModel;
        }

        /// <summary>
        ///     An action that is triggered when a single occurrence-instances match is synchronized.
        /// </summary>
        public Action<int> OnSingleMatchSynchronized { get; set; }

        /// <summary>
        ///     Synchronizes instances and occurrences by the set given.
        /// </summary>
        /// <param name="options">Provides synchronization settings.</param>
        /// <param name="matchResult">The set of matched instances and occurrences to synchronize.</param>
        /// <param name="occurrenceManager">Creates, splits, deletes and updates the quantity of occurrences.</param>
        /// <returns>The result container with the results of operation.</returns>
        public SyncInstancesMethod.SyncResultContainer Synchronize(SyncOptions options,
            IEnumerable<MatchedInstancesInRoomContainer<TExternalInstance, TExternalArticle, TExternalRoom>> matchResult,
            SyncOccurrencesHelper<TExternalInstance> occurrenceManager)
        {
            var syncChanges = new SyncChanges();
            var syncResultCount = 0;

            var deleteInstancesHelper =
                new DeleteInstancesHelper<TExternalInstance>(
                    modelMethodsProvider);

            var totalResultContainer = new ResultContainerTotal();

            // Rooms are processed one at a time. Each room produces one
            // ResultContainerRoomContent, and that container is added to the total only after all
            // of its articles and leftovers have been handled.
            foreach (var dbMatchResult in matchResult) //foreach basic match container
            {
                var roomResult = new ResultContainerRoomContent(options.SelectedRoomConfig)
                {
                    RoomInDb = dbMatchResult.RoomInGaltenix,
                    RoomInModel = dbMatchResult.RoomInModel
                };

                foreach (var articleContent in dbMatchResult.MatchedArticlesContent)
                {
                    var syncResult = new ResultContainerArticleContent(options.SelectedArticleConfig)
                    {
                        ArticleInDb = articleContent.ArticleInGaltenix, ArticlesInModel = articleContent.ArticlesInModel
                    };

                    //create the result list of match containers here
                    var resultMatchList = new List<IMatchedGroupOfInstances<TExternalInstance, IAmPlannedOccurrence>>();
                    // Collects the equipment list types that already hold occurrences of this
                    // article in the room. They are ordered from most occurrences to fewest. Lists
                    // populated on a template are dropped, because new occurrences may not be
                    // added to them. For a RoomTemplate the result is empty, so the best list is
                    // chosen later. Example: two occurrences on list 5, one on list 7, and list 7
                    // populated on template gives [5].
                    var validListIds = dbMatchResult.RoomInGaltenix is Room roomInGaltenix
                        ? articleContent.MatchedGroupsOfInstances.Where(matchedOccurrence =>
                                matchedOccurrence.GaltenixItem != null)
                            .Select(matchedOccurrence => matchedOccurrence.GaltenixItem)
                            .GroupBy(o => o.ListType)
                            .OrderByDescending(list => list.Count())
                            .Select(list => list.Key)
                            .Where(typeId => typeId != null)
                            .Select(typeId => (int) typeId)
                            .Where(typeId => roomInGaltenix.GetRoomEquipmentStatus(typeId) !=
                                             EquipmentStatus.PopulatedOnTemplate)
                            .ToList()
                        : Enumerable.Empty<int>().ToList();

                    // When SynchronizeNotLinked is off, only matches where some instance is
                    // already linked to the occurrence are kept. Each of those groups is narrowed
                    // down to its linked instances only. Occurrences without an occurrence on the
                    // galteNix side drop out entirely in this mode.
                    var matchResultItems = !options.SynchronizeNotLinked
                        ? articleContent.MatchedGroupsOfInstances
                            .Where(match => match.GaltenixItem != null && match.GroupsOfExternalItems.Any(
                                groupOfInstances => groupOfInstances.GetLinkedTo(match.GaltenixItem).Any()))
                            .Select(match => new MatchedGroupOfInstances<TExternalInstance, IAmPlannedOccurrence>(
                                match.GaltenixItem,
                                match.GroupsOfExternalItems
                                    .Where(groupOfInstances =>
                                        groupOfInstances.GetLinkedTo(match.GaltenixItem).Any())
                                    .Select(groupOfInstances =>
                                        groupOfInstances.TakeOutInstances(
                                            groupOfInstances.GetLinkedTo(match.GaltenixItem)))))
                        : articleContent.MatchedGroupsOfInstances;


                    //Synchronize each of the matched occurrences 
                    foreach (var matchedOccurrence in matchResultItems)
                    {
                        // Ambiguous matches, and complete splits that would change a quantity the
                        // user did not allow to change, are reported and skipped. Model-only items
                        // are skipped silently when neither side's quantity may be changed.
                        if (SkipOnOccurrenceLevel(matchedOccurrence, syncResult, options))
                        {
                            continue;
                        }

                        if (matchedOccurrence.GaltenixItem == null) //occurrences in model and not in galteNix: create
                        {
                            // UpdateQuantityGaltenix takes precedence over UpdateQuantityModel. When
                            // both are set, model-only instances produce new occurrences and are
                            // never deleted.
                            if (options.UpdateQuantityGaltenix)
                            {
                                if (
                                    SkipWhileCreatingOccurrence(matchedOccurrence, articleContent.ArticleInGaltenix,
                                        dbMatchResult.RoomInGaltenix, validListIds, syncResult, out var listTypeId))
                                {
                                    // The reason for skipping has already been recorded in
                                    // syncResult. listTypeId only holds a usable value when this
                                    // call returns false.
                                    continue;
                                }

                                // With complete splitting, every instance becomes its own group,
                                // so each one gets its own occurrence.
                                var groups = options.SplitOccurrencesCompletely
                                    ? matchedOccurrence.GroupsOfExternalItems.SelectMany(groupOfInstances =>
                                        groupOfInstances.SplitBySingleInstance())
                                    : matchedOccurrence.GroupsOfExternalItems;

                                if (occurrenceManager.Create(dbMatchResult.RoomInGaltenix, articleContent.ArticleInGaltenix,
                                        groups,
                                        listTypeId, options.SplitOccurrences, out var resultMatches))
                                {
                                    // Materialized once so that the same sequence is both added to
                                    // the list and counted.
                                    var resultsToMerge = resultMatches.ToList();
                                    resultMatchList.AddRange(resultsToMerge);
                                    syncChanges.CreatedOccurrencesCount += resultsToMerge.Count();
                                }
                                else
                                {
                                    syncResult.AddSingleItemResult(new GeneralErrorResultContainer(
                                        "An occurrence has not been created. Please do it manually.", true)
                                    {
                                        GaltenixItem = matchedOccurrence.GaltenixItem,
                                        ModelItems = matchedOccurrence.GroupsOfExternalItems.SelectMany(g => g)
                                    });
                                }
                            }
                            else if (options.UpdateQuantityModel)
                            {
                                // Count with a predicate counts only the instances whose deletion
                                // returned true. Failed deletions therefore do not raise the
                                // counter.
                                syncChanges.DeletedInstancesCount += matchedOccurrence.GroupsOfExternalItems
                                    .SelectMany(groupOfInstances => groupOfInstances).Count(
                                        modelMethodsProvider.DeleteExternalInstance);
                            }
                        }
                        else //occurrence in both model and galteNix: split or quantity adjust
                        {
                            // A split only happens when the settings allow it. The original
                            // occurrence counts once in ToBeSplitOriginalCount, while
                            // SplitIntoCount adds the number of resulting matches.
                            if (NeedToSplitOccurrence(matchedOccurrence, options))
                            {
                                var toBeSplit = options.SplitOccurrencesCompletely
                                    ? matchedOccurrence.SplitBySingleInstance()
                                    : matchedOccurrence;

                                // This check runs on the already-expanded container, so the
                                // group-count-versus-planned-quantity test uses the number of
                                // single instances.
                                if (SkipWhileSplittingOccurrence(toBeSplit, syncResult, options))
                                {
                                    continue;
                                }

                                var resultToMerge =
                                    occurrenceManager.Split(toBeSplit, dbMatchResult.RoomInGaltenix,
                                        options.UpdateQuantityGaltenix).ToList();

                                resultMatchList.AddRange(resultToMerge);
                                syncChanges.SplitIntoCount += resultToMerge.Count;
                                syncChanges.ToBeSplitOriginalCount++;
                                syncChanges.ExistingOccurrencesCount++;
                            }
                            else
                            {
                                resultMatchList.Add(matchedOccurrence);
                                // Always true on this branch, because the null case was handled
                                // above.
                                if (matchedOccurrence.GaltenixItem != null)
                                {
                                    syncChanges.ExistingOccurrencesCount++;
                                }
                            }
                        }
                    }

                    // Occurrences of this article that were left unmatched are deleted only when
                    // galteNix quantities may change.
                    if (options.UpdateQuantityGaltenix)
                    {
                        syncChanges.Add(
                            occurrenceManager.DeleteOccurrence(articleContent.UnmatchedOccurrences,
                                syncResult));
                    }

                    // In model direction, unmatched instances are deleted. Unmatched occurrences
                    // are then added with one empty group, so their whole quantity becomes a
                    // shortage and instances get created for it in the loop below.
                    if (options.UpdateQuantityModel)
                    {
                        syncChanges.Add(deleteInstancesHelper.Execute(articleContent.UnmatchedInstances));
                        resultMatchList.AddRange(articleContent.UnmatchedOccurrences.Select(
                            unmatchedOccurrence => new MatchedGroupOfInstances<TExternalInstance, IAmPlannedOccurrence>(
                                unmatchedOccurrence,
                                new[]
                                {
                                    new GroupOfInstancesContainer<TExternalInstance, IAmPlannedOccurrence>(
                                        Enumerable.Empty<TExternalInstance>())
                                })));
                    }
                    // synchronize attributes i.e. perform that actions with created matches
                    foreach (var matchContainer in resultMatchList)
                    {
                        // Quantity and attribute pass over every match produced above, including
                        // new occurrences, split parts and empty placeholders. In galteNix
                        // direction, only matches that have an occurrence and a quantity mismatch
                        // are adjusted.
                        if (options.UpdateQuantityGaltenix && matchContainer.GaltenixItem != null &&
                            (matchContainer.InstancesShortage > 0 || matchContainer.InstancesSurplus > 0))
                        {
                            // synchronize count Galtenix
                            if (SkipWhileUpdatingQuantity(matchContainer, dbMatchResult.RoomInGaltenix, syncResult,
                                out var needToUpdate))
                            {
                                // A true result means the occurrence belongs to no equipment list.
                                // The match is then dropped before linking and attribute sync. A
                                // false result with needToUpdate false still continues to
                                // attribute sync.
                                continue;
                            }

                            if (needToUpdate)
                            {
                                occurrenceManager.UpdateQuantity(matchContainer);
                                syncChanges.QuantityChangedCount++;
                            }
                        }
                        else if (options.UpdateQuantityModel)
                        {
                            // synchronize count Model
                            if (matchContainer.InstancesSurplus > 0)
                            {
                                // Removes the surplus instances, at most InstancesSurplus of them.
                                // Not-linked instances are taken first, so existing links are kept
                                // wherever possible.
                                var count = matchContainer.InstancesSurplus;
                                IEnumerator<IGroupOfInstances<TExternalInstance, IAmPlannedOccurrence>> groupIterator =
                                    matchContainer.GroupsOfExternalItems.GetEnumerator();
                                var synchronizedInstances = new List<TExternalInstance>();

                                // Surplus is re-read on each pass because TakeOutInstances shrinks
                                // the groups, and that may lower it before count reaches zero.
                                while (count > 0 && matchContainer.InstancesSurplus > 0 && groupIterator.MoveNext())
                                {
                                    if (
                                        groupIterator.Current.TakeOutInstances(
                                            groupIterator.Current.NotLinkedInstances.Take(count)) is { } instances)
                                    {
                                        synchronizedInstances.AddRange(instances);
                                        count -= instances.Quantity;
                                    }
                                }

                                // Second pass, used only if unlinked instances did not cover the
                                // surplus. Instances are then taken from the largest groups first,
                                // whether they are linked or not. Example: a surplus of 3 with 1
                                // unlinked instance takes 1 in the first pass and 2 from the
                                // biggest group here.
                                groupIterator = matchContainer.GroupsOfExternalItems.OrderByDescending(groupOfInstances => groupOfInstances.Quantity).GetEnumerator();

                                while (count > 0 && matchContainer.InstancesSurplus > 0 && groupIterator.MoveNext())
                                {
                                    if (
                                        groupIterator.Current.TakeOutInstances(groupIterator.Current.Take(count)) is { } instances)
                                    {
                                        synchronizedInstances.AddRange(instances);
                                        count -= instances.Quantity;
                                    }
                                }

                                syncChanges.DeletedInstancesCount += synchronizedInstances.Count(modelMethodsProvider.DeleteExternalInstance);
                            }
                            else if (matchContainer.InstancesShortage > 0)
                            {
                                // A shortage is filled by creating instances of the first model
                                // article in the model room.
                                var instancesToAdd = matchContainer.InstancesShortage;

                                var addingResult = modelMethodsProvider.AddExternalInstance(
                                    dbMatchResult.RoomInModel, articleContent.ArticlesInModel.First(),
                                    instancesToAdd, out var createdInstances, out var description);
                                // The created instances are added to the match even when adding
                                // partly failed. CreatedInstancesCount therefore reflects what was
                                // actually returned, not what was requested.
                                var newGroup = new GroupOfInstancesContainer<TExternalInstance, IAmPlannedOccurrence>(
                                    createdInstances);
                                matchContainer.GroupsOfExternalItems.Add(newGroup);
                                syncChanges.CreatedInstancesCount += newGroup.Quantity;
                                if (!addingResult)
                                {
                                    syncResult.AddSingleItemResult(new GeneralErrorResultContainer(description, true)
                                    {
                                        GaltenixItem = matchContainer.GaltenixItem,
                                        ModelItems = matchContainer.GroupsOfExternalItems.SelectMany(g => g)
                                    });
                                }
                            }
                        }

                        // Matches without an occurrence have nothing to link or sync attributes
                        // to.
                        if (matchContainer.GaltenixItem == null)
                        {
                            continue;
                        }

                        var totalQuantity = matchContainer.GroupsOfExternalItems.Sum(groupOfInstances => groupOfInstances.Quantity);

                        // Matches with no remaining instances are not synced.
                        // SkipWhileSynchronizingToGaltenix only records notes and never causes a
                        // skip.
                        if (totalQuantity <= 0 || SkipWhileSynchronizingToGaltenix(matchContainer,
                            articleContent.ArticleInGaltenix, dbMatchResult.RoomInGaltenix, syncResult, options))
                        {
                            continue;
                        }

                        if (options.LinkMatchedInstances)
                        {
                            // Marks the first successful link of this match, so
                            // LinkedOccurrencesCount rises at most once per occurrence, however
                            // many instances get linked.
                            var attributesSynced = false;
                            foreach (var instance in matchContainer.GroupsOfExternalItems.SelectMany(
                                groupOfInstances => groupOfInstances.NotLinkedInstances))
                            {
                                // Read-only instances and failed links are passed over without a
                                // note.
                                if (instance.IsEditable && occurrenceServiceProviderInModel.Link(
                                    matchContainer.GaltenixItem, instance))
                                {
                                    syncChanges.LinkedInstancesCount++;
                                    if (!attributesSynced)
                                    {
                                        syncChanges.LinkedOccurrencesCount++;
                                    }

                                    attributesSynced = true;
                                }
                            }
                        }

                        // Runs even when linking is off or no link succeeded. The synced instance
                        // count is taken after all quantity changes.
                        occurrenceSyncer.SyncOccurrences(matchContainer, syncResult);
                        syncChanges.SyncedInstancesCount += matchContainer.GroupsOfExternalItems
                            .Sum(groupOfInstances => groupOfInstances.Quantity);
                        syncChanges.SyncedOccurrencesCount++;
                    }

                    // Counted once per article container, whether or not anything changed. The
                    // callback receives this running total across all rooms.
                    syncResultCount++;

                    OnSingleMatchSynchronized?.Invoke(syncResultCount);

                    roomResult.Add(syncResult);
                } //End of each article

                // Occurrences whose article has no counterpart in the model room are deleted here.
                // Each one gets its own article result so that deletion notes can be attached.
                if (options.UpdateQuantityGaltenix)
                {
                    //there is a possibility that no articles are left to match but some occurrences remained -> delete them
                    foreach (var unmatchedArticleContainer in dbMatchResult.OccurrencesOfUnmatchedArticles)
                    {
                        var syncResult = new ResultContainerArticleContent(options.SelectedArticleConfig)
                        {
                            ArticleInDb = unmatchedArticleContainer.Key
                        };
                        var mergeResult = occurrenceManager.DeleteOccurrence(unmatchedArticleContainer, syncResult);
                        syncChanges.Add(mergeResult);

                        roomResult.Add(syncResult);
                    }
                }

                // Model instances whose article has no counterpart in galteNix are deleted in model
                // direction.
                if (options.UpdateQuantityModel)
                {
                    syncChanges.Add(deleteInstancesHelper.Execute(dbMatchResult.InstancesOfUnmatchedArticles
                        .SelectMany(groupOfInstances => groupOfInstances)));
                }

                totalResultContainer.NestedRoomResults.Add(roomResult);
            } //End of each room

            return new SyncInstancesMethod.SyncResultContainer {Changes = syncChanges, ResultNotes = totalResultContainer};
        }

        /// <summary>
        ///     Defines if there is a need to split the occurrence: the occurrence is linked to more than 1 group of instances and the setting
        ///     allows splitting, or complete splitting is selected and more than 1 instance is linked.
        /// </summary>
        /// <param name="matchedOccurrence">The occurrence and instances to sync.</param>
        /// <param name="options">The synchronziation options container.</param>
        /// <returns>True if the occurrence needs to be split.</returns>
        private static bool NeedToSplitOccurrence(IMatchedGroupOfInstances<TExternalInstance, IAmPlannedOccurrence> matchedOccurrence, SyncOptions options)
        {
            // Splitting by groups needs SplitOccurrences, more than one group, and a galteNix
            // direction for the first instance. If any of these is missing, complete splitting can
            // still require a split once more than one instance is matched. Example: one group of
            // 3 instances with complete splitting gives true.
            if (!options.SplitOccurrences || matchedOccurrence.GroupsOfExternalItems.Count <= 1 ||
                !options.IsDirectionToGaltenix(
                    matchedOccurrence.GroupsOfExternalItems.SelectMany(g => g).FirstOrDefault()))
            {
                if (options.SplitOccurrencesCompletely)
                {
                    return matchedOccurrence.GroupsOfExternalItems.Sum(groupOfInstances => groupOfInstances.Quantity) > 1;
                }

                return false;
            }

            return true;
        }

        /// <summary>
        ///     Tries to get a list that is best candidate to add an occurrence to of the type given.
        /// </summary>
        /// <param name="listType">The candidate for a best list.</param>
        /// <param name="room">The room to add the occurrence to.</param>
        /// <param name="articleResponsibility">The list is configured to contain responsibilities this article are attributed to.</param>
        /// <param name="allowTemplates">Allows lists defined on templates.</param>
        /// <returns>True if the suitable list is found.</returns>
        private static bool
            TryGetBestListToAddTo(out EquipmentListType listType, AbstractRoom room, string articleResponsibility, bool allowTemplates = false)
        {
            // Candidate lists come from the whole project cache. For a real Room, lists populated
            // on a template are excluded unless allowTemplates is set. Templates themselves keep
            // every list.
            var equipmentCollection = ProjectBase.CurrentInstance.Cache.Items<EquipmentListType>();

            var filteredByAvailabilityCollection = room is RoomTemplate
                ? equipmentCollection
                : equipmentCollection.Where(l =>
                {
                    if (allowTemplates)
                    {
                        return true;
                    }

                    var typeInRoom = ((Room)room).GetRoomEquipmentType(l);

                    return typeInRoom == null || typeInRoom.EquipmentStatus != EquipmentStatus.PopulatedOnTemplate;
                }).ToList();

            // Prefers the most specific list that covers the article's responsibility, meaning the
            // fewest responsibilities, then the lowest Position. If none covers it, the first list
            // that has no responsibilities at all is used as a catch-all.
            var itemBestSuitable = filteredByAvailabilityCollection
                .Where(list => list.Responsibilities.Contains(articleResponsibility)).OrderBy(list => list.Responsibilities.Count)
                .ThenBy(list => list.Position)
                .FirstOrDefault();

            itemBestSuitable ??= filteredByAvailabilityCollection
                .FirstOrDefault(l => !l.Responsibilities.Any());

            listType = itemBestSuitable;

            return listType != null;
        }

        /// <summary>
        ///     Defines if the occurrence has to be skipped: the match is ambiguous, it can not be split completely without changing its quantity,
        ///     or it exists only in the model and no quantity may be updated.
        /// </summary>
        /// <param name="matchedOccurrence">The occurrence and instances to sync.</param>
        /// <param name="syncResult">The container to write the sync result into.</param>
        /// <param name="options">The synchronziation options container.</param>
        /// <returns>True if the occurrence shouldn't be synchronized.</returns>
        private bool SkipOnOccurrenceLevel(IMatchedGroupOfInstances<TExternalInstance, IAmPlannedOccurrence> matchedOccurrence, ResultContainerArticleContent syncResult, SyncOptions options)
        {
            // The ambiguity check is repeated below to pick the note type. When both conditions
            // hold, the ambiguity note wins.
            if ((!options.ResolveConflictsRandomly && matchedOccurrence.IsAmbiguous) ||
                options.SplitOccurrencesCompletely &&
                !options.UpdateQuantityGaltenix &&
                (matchedOccurrence.InstancesSurplus > 0 || matchedOccurrence.InstancesShortage > 0))
            {
                syncResult.AddSingleItemResult(
                    !options.ResolveConflictsRandomly && matchedOccurrence.IsAmbiguous
                        ? new AmbiguousMatchResultContainer { GaltenixItem = matchedOccurrence.GaltenixItem, ModelItems = matchedOccurrence.GroupsOfExternalItems.SelectMany(g => g) }
                        : new GeneralErrorResultContainer(
                            "Can not split an occurrence without changing its quantity. Please adjust the planned quantity and then try to do the operation again.", true)
                        {
                            GaltenixItem = matchedOccurrence.GaltenixItem,
                            ModelItems = matchedOccurrence.GroupsOfExternalItems.SelectMany(g => g)
                        });

                return true;
            }

            // A model-only item with no quantity direction allowed can produce neither a create
            // nor a delete, so it is skipped without a note.
            if (matchedOccurrence.GaltenixItem == null && !options.UpdateQuantityGaltenix && !options.UpdateQuantityModel)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        ///     Defines if the occurrence can be created: an appropriate list is found and user has enough permissions.
        /// </summary>
        /// <param name="matchedOccurrence">The occurrence and instances to sync.</param>
        /// <param name="articleInDb">The occurrence article of the occurrence and instances to sync.</param>
        /// <param name="roomInDb">The room to create the occurrence in.</param>
        /// <param name="syncResult">The container to write the sync result into.</param>
        /// <param name="listTypeIds">The types of the list to add the occurrence to.</param>
        /// <param name="listTypeId">The output parameter with the ID of the list type to add the occurrence to.</param>
        /// <returns>True if the occurrence can not be created.</returns>
        private bool SkipWhileCreatingOccurrence(IMatchedGroupOfInstances<TExternalInstance, IAmPlannedOccurrence> matchedOccurrence, Article articleInDb, AbstractRoom roomInDb, IEnumerable<int> listTypeIds,
            ResultContainerArticleContent syncResult, out int listTypeId)
        {
            // -1 marks "no list". It is only replaced once a single list is known.
            listTypeId = -1;

            var listIdList = listTypeIds as IList<int> ?? listTypeIds.ToList();

            // Permission levels above LimitedWriting are treated as too low to create occurrences.
            if (articleInDb.UserPermission > PermissionLevel.LimitedWriting)
            {
                syncResult.AddSingleItemResult(new GeneralErrorResultContainer(
                    "You don't have enough permissions to create the occurrence.", true)
                {
                    GaltenixItem = matchedOccurrence.GaltenixItem,
                    ModelItems = matchedOccurrence.GroupsOfExternalItems.SelectMany(g => g)
                });
                return true;
            }

            // If the article already sits in exactly one usable list, the new occurrence goes
            // there. If it sits in several, the choice is left to the user instead of being
            // guessed.
            if (listIdList.Any())
            {
                if (listIdList.Count() > 1)
                {
                    syncResult.AddSingleItemResult(new GeneralErrorResultContainer(
                        "There are occurrences of that type in multiple equipment lists. Please choose which list you want to add the occurrence(s) to and do the operation manually.", true)
                    {
                        GaltenixItem = matchedOccurrence.GaltenixItem,
                        ModelItems = matchedOccurrence.GroupsOfExternalItems.SelectMany(g => g)
                    });
                    return true;
                }

                listTypeId = listIdList.First();
            }
            else
            {
                // Templates are allowed in the lookup here so that a template-populated list is
                // found and reported with its own message, rather than as "no list configured".
                if (!TryGetBestListToAddTo(out var bestList, roomInDb, articleInDb.ResponsibilityCode, true))
                {
                    syncResult.AddSingleItemResult(new GeneralErrorResultContainer(
                        "There is no equipment list configured in galteNix that can be used to store occurrences of that specific type. Please talk to the project administrator.",
                        true)
                    {
                        GaltenixItem = matchedOccurrence.GaltenixItem,
                            ModelItems = matchedOccurrence.GroupsOfExternalItems.SelectMany(g => g)
                    });
                    return true;
                }

                if (roomInDb is Room && ((Room) roomInDb).GetRoomEquipmentStatus(bestList) == EquipmentStatus.PopulatedOnTemplate)
                {
                    syncResult.AddSingleItemResult(new GeneralErrorResultContainer("The occurrence can't be added to an equipment list defined on a template. Please create the occurrence manually.", true)
                    {
                        GaltenixItem = matchedOccurrence.GaltenixItem,
                        ModelItems = matchedOccurrence.GroupsOfExternalItems.SelectMany(g => g)
                    });
                    return true;
                }

                listTypeId = bestList.Id;
            }

            return false;
        }

        /// <summary>
        ///     Defines if the occurrence can be split: the occurrence has no existing quantity attatched, is not instantiated from the template, planned quantity is sufficient or can be changed,
        ///     user is allowed to edit the occurrence.
        /// </summary>
        /// <param name="matchedOccurrence">The occurrence and instances to sync.</param>
        /// <param name="syncResult">The container to write the sync result into.</param>
        /// <param name="options">The synchronziation options container.</param>
        /// <returns>True if the occurrence can not be split at the moment.</returns>
        private bool SkipWhileSplittingOccurrence(IMatchedGroupOfInstances<TExternalInstance, IAmPlannedOccurrence> matchedOccurrence, ResultContainerArticleContent syncResult, SyncOptions options)
        {
            var galtenixItem = matchedOccurrence.GaltenixItem;

            // Checks run in a fixed order and the first failure is the only note recorded.
            // Template occurrences are rejected before the editability and quantity checks.
            if (galtenixItem.Host == OccurrenceHost.IsInTemplate) //template occurrences are never split
            {
                syncResult.AddSingleItemResult(
                    new GeneralErrorResultContainer(
                        "Instances linked to Room Template Occurrence have different properties, but splitting Room Template Occurrence is not allowed.", true)
                    {
                        GaltenixItem = matchedOccurrence.GaltenixItem,
                        ModelItems = matchedOccurrence.GroupsOfExternalItems.SelectMany(g => g)
                    });
                return true;
            }

            if (!galtenixItem.IsEditable)
            {
                syncResult.AddSingleItemResult(
                    new GeneralErrorResultContainer(
                        "The occurrence is not editable and it can not be synchronized without being split.", true)
                    {
                        GaltenixItem = matchedOccurrence.GaltenixItem,
                        ModelItems = matchedOccurrence.GroupsOfExternalItems.SelectMany(g => g)
                    });

                return true;
            }

            if (galtenixItem.RealExistingQuantity > 0) //if occurrence has existing equipment we wouldn't split it on our own
            {
                syncResult.AddSingleItemResult(
                    new GeneralErrorResultContainer(
                        "An occurrence that has existing equipment attached can not be split here. Please do the operation manually.", true)
                    {
                        GaltenixItem = matchedOccurrence.GaltenixItem,
                        ModelItems = matchedOccurrence.GroupsOfExternalItems.SelectMany(g => g)
                    });
                return true;
            }

            // Without permission to raise the planned quantity, each group needs at least one
            // planned unit. Example: 3 groups against a GrossQuantity of 2 is rejected.
            if (!options.UpdateQuantityGaltenix && matchedOccurrence.GroupsOfExternalItems.Count() > galtenixItem.GrossQuantity)
            {
                syncResult.AddSingleItemResult(
                    new GeneralErrorResultContainer(
                        "The occurrence can not be split without changing planned quantity. Please increase the quantity planned and then try to synchronize again.",
                        true)
                    {
                        GaltenixItem = matchedOccurrence.GaltenixItem,
                        ModelItems = matchedOccurrence.GroupsOfExternalItems.SelectMany(g => g)
                    });

                return true;
            }

            return false;
        }

        /// <summary>
        ///     Defines if the occurrence quantity can be synchronized: an occurrence belongs to a list, is not planned on a list populated on template and is editable.
        /// </summary>
        /// <param name="matchedOccurrence">The occurrence and instances to sync.</param>
        /// <param name="roomInDb">The room in which the occurrence is planned.</param>
        /// <param name="syncResult">The container to write the sync result into.</param>
        /// <param name="canUpdateQuantity">The output parameter that determines if the quantity can be updated on occurrence.</param>
        /// <returns>True if the occurrence does not belong to an equipment list.</returns>
        private bool SkipWhileUpdatingQuantity(IMatchedGroupOfInstances<TExternalInstance, IAmPlannedOccurrence> matchedOccurrence, AbstractRoom roomInDb, ResultContainerArticleContent syncResult, out bool canUpdateQuantity)
        {
            // The only result that discards the match is "no equipment list". Template and
            // editability problems return false with canUpdateQuantity false, so the quantity is
            // left unchanged but attribute sync still runs.
            canUpdateQuantity = false;
            var galtenixItem = matchedOccurrence.GaltenixItem;

            if (galtenixItem.ListType != null)
            {
                if (roomInDb is Room castedRoom)
                {
                    if (castedRoom.GetRoomEquipmentStatus((int) galtenixItem.ListType) ==
                        EquipmentStatus.PopulatedOnTemplate)
                    {
                        syncResult.AddSingleItemResult(
                            new GeneralErrorResultContainer(
                                "The occurrence is defined on a template and its quantity can not be changed. Please adjust the quantity manually.",
                                true)
                            {
                                GaltenixItem = matchedOccurrence.GaltenixItem,
                                ModelItems = matchedOccurrence.GroupsOfExternalItems.SelectMany(g => g)
                            });
                        return false;
                    }
                }

                canUpdateQuantity = galtenixItem.IsEditable;

                if (!canUpdateQuantity)
                {
                    syncResult.AddSingleItemResult(
                        new GeneralErrorResultContainer(
                            "The occurrence is not editable, that is why its quantity can not be changed. Please make sure that you have sufficient rights to perform the operation",
                            true)
                        {
                            GaltenixItem = matchedOccurrence.GaltenixItem,
                            ModelItems = matchedOccurrence.GroupsOfExternalItems.SelectMany(g => g)
                        });
                }

                return false;
            }

            syncResult.AddSingleItemResult(
                new GeneralErrorResultContainer(
                    "Can not synchronize an occurrence that does not belong to an equipment list.", true)
                {
                    GaltenixItem = matchedOccurrence.GaltenixItem,
                    ModelItems = matchedOccurrence.GroupsOfExternalItems.SelectMany(g => g)
                });

            return true;
        }

        /// <summary>
        ///     Reports the reasons why the occurrence's attributes may not be written to galteNix: missing permissions on the article,
        ///     core attributes of an occurrence defined on a template or a read-only occurrence.
        /// </summary>
        /// <param name="matchedOccurrence">The match container to synchronize.</param>
        /// <param name="articleInDb">The occurrence's article</param>
        /// <param name="roomInDb">The occurrence's room</param>
        /// <param name="syncResult">The container to write the sync result into.</param>
        /// <param name="options">The synchronziation options container.</param>
        /// <returns>Always false; the problems found are only reported.</returns>
        private bool SkipWhileSynchronizingToGaltenix(
            IMatchedGroupOfInstances<TExternalInstance, IAmPlannedOccurrence> matchedOccurrence,
            Article articleInDb,
            AbstractRoom roomInDb, ResultContainerArticleContent syncResult, SyncOptions options)
        {
            // Counts both single-room and template population as "from template" for core
            // attributes. Rooms that are not a Room, and occurrences without a list, give false.
            Func<IAmPlannedOccurrence, bool> isFromTemplate = occurrence =>
                MaybeExtensions.AThingOrNothing(roomInDb)
                    .If(x => x is Room)
                    .Take(room => (Room) room)
                    .If(room => occurrence.ListType != null)
                    .Take(room => room.GetRoomEquipmentStatus((int) occurrence.ListType))
                    .Take(roomList => roomList is
                        EquipmentStatus.PopulatedOnSingleRoom or
                        EquipmentStatus.PopulatedOnTemplate)
                    .Else(() => false);

            Func<IAmPlannedOccurrence, bool> isReadOnly = occurrence =>
                !occurrence.IsEditable && !isFromTemplate(occurrence);

            // The attribute configuration is resolved lazily, at most once per call, from the
            // first instance of the match. It is not fetched when UpdateGaltenix is off.
            IAttributeConfiguration mergeConfig = null;

            var getMergedConfigOnce = new Func<IAttributeConfiguration>(() => mergeConfig ??=
                occurrenceSyncer.GetAttributeConfigurationForSyncing(matchedOccurrence.GroupsOfExternalItems
                    .SelectMany(groupOfInstances => groupOfInstances).FirstOrDefault()));

            // Despite the names, "core" elements are the GaltenixToModel ones that are not dynamic
            // GUI attributes, while "non-core" elements are all GaltenixToModel elements.
            Func<IEnumerable<IAttributeConfigurationElement>> coreElements = () =>
                getMergedConfigOnce.Invoke().Elements.Where(element =>
                    element.Direction == AttributeConfigurationElementDirection.GaltenixToModel
                    && !element.GaltenixAttributeDefinition.IsDynGui());

            Func<IEnumerable<IAttributeConfigurationElement>> nonCoreElements = () =>
                getMergedConfigOnce.Invoke().Elements.Where(element =>
                    element.Direction == AttributeConfigurationElementDirection.GaltenixToModel);

            // These notes are created with false as the second argument, unlike the skip notes
            // elsewhere, which pass true.
            Func<string, ResultContainer> errorBase = description => new GeneralErrorResultContainer(description, false)
                {GaltenixItem = matchedOccurrence.GaltenixItem, ModelItems = matchedOccurrence.GroupsOfExternalItems.SelectMany(g => g)};

            // Only the first matching problem is reported. The early returns stop template and
            // read-only notes from stacking on top of a permission note.
            if (options.UpdateGaltenix && nonCoreElements().Any() && !articleInDb.UserPermission.HasLimitedPermission())
            {
                syncResult.AddSingleItemResult(errorBase(
                    "The occurrence has not been synchronized. Please make sure that you have enough permissions to write data to it."));
                return false;
            }

            if (options.UpdateGaltenix && coreElements().Any() && isFromTemplate(matchedOccurrence.GaltenixItem))
            {
                syncResult.AddSingleItemResult(errorBase("The core attributes (Owner, Priority, Comment) were not updated because the occurrence is defined on a template."));
                return false;
            }

            if (options.UpdateGaltenix && nonCoreElements().Any() && isReadOnly(matchedOccurrence.GaltenixItem))
            {
                syncResult.AddSingleItemResult(
                    errorBase("The occurrence has not been synchronized because it is read-only."));
            }

            return false;
        }
    }
}
