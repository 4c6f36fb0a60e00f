/*
 * Tests the occurrence split and quantity rules of SyncOccurrencesHelper and the per-room run of
 * SyncInstancesMethod in both directions. Occurrence is a planned occurrence with fixed values.
 * Storage implements both storage interfaces: it records copies, quantity changes, links and
 * deletions, and throws on any call these tests do not expect. Model records the instances the
 * method deletes and places, and the occurrences it syncs. Group and Doors build instance groups,
 * optionally with some instances already linked, which are wrapped into matched groups, article
 * containers and room containers before being handed over. The assertions then read the recorded
 * lists, whose order is the order of the calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AddIns;
using Infrastructure.ORM;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Addins.OccurrenceSync;
using Torvoza.Galtenix.Addins;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Classes;
using Xunit;
using IExternalItem = Integration.Concepts.Model.IExternalItem;

namespace Galtenix.Tests.Sync
{
    // Sync model instances with planned occurrences: one planned occurrence matched to
    // several groups of instances is split into one occurrence per group (SyncOccurrencesHelper, as
    // SyncInstancesMethod calls it), an occurrence's quantity follows the instance count, and
    // SyncInstancesMethod's run over a room's matches in either direction.
    public class OccurrenceSplitTests
    {
        /// <summary>
        /// A planned occurrence whose gross, planned existing and real existing quantities, host,
        /// editability and list type all come from the constructor; every other member is null,
        /// empty or constant.
        /// </summary>
        private sealed class Occurrence : IAmPlannedOccurrence
        {
            public Occurrence(int quantity, int existing = 0, OccurrenceHost host = OccurrenceHost.Room, bool editable = true, int realExisting = 0, int? listType = null)
            {
                ListType = listType;
                GrossQuantity = quantity;
                PlannedExistingQuantity = existing;
                Host = host;
                IsEditable = editable;
                RealExistingQuantity = realExisting;
            }

            public int? QuantityId => null;
            public int GrossQuantity { get; }
            public int? ArticleId => 1;
            public int? ListType { get; }
            public string Comment => null;
            public string Priority => null;
            public bool IsEditable { get; }
            public IEnumerable<Tuple<string, string>> InstanceAttributeValues => Enumerable.Empty<Tuple<string, string>>();
            public OccurrenceHost Host { get; }
            public int PlannedExistingQuantity { get; }
            public int RealExistingQuantity { get; }
            public bool HasSubArticles => false;
            /// <summary>
            /// Attribute values play no part here; GetValue returns null for every definition.
            /// </summary>
            public object GetValue(IAttributeDefinition attributeDefinition) => null;
        }

        /// <summary>The database and model sides as the helper uses them: what it copies, sets and links.</summary>
        private sealed class Storage : IStorageAnyOccurrence, IPlannedOccurrenceStorageInModel
        {
            /// <summary>
            /// Each Copy call appends its new gross and existing quantities, in call order.
            /// </summary>
            public readonly List<Tuple<int, int>> Copies = new List<Tuple<int, int>>();
            /// <summary>
            /// Keyed by occurrence, so a later change to the same occurrence overwrites the earlier
            /// pair. An occurrence whose quantity was never changed has no entry.
            /// </summary>
            public readonly Dictionary<IAmPlannedOccurrence, Tuple<int, int>> Quantities = new Dictionary<IAmPlannedOccurrence, Tuple<int, int>>();
            /// <summary>
            /// Every link made, stored as an occurrence and instance pair, in call order.
            /// </summary>
            public readonly List<Tuple<IAmPlannedOccurrence, IExternalItem>> Links = new List<Tuple<IAmPlannedOccurrence, IExternalItem>>();

            public Result<IAmPlannedOccurrence> Copy(IAmPlannedOccurrence source, global::Domain.AbstractRoom room, int newQuantity, int newExistingQuantity)
            {
                Copies.Add(Tuple.Create(newQuantity, newExistingQuantity));
                // The copy is a new Occurrence carrying only the new gross quantity. Whatever the
                // source was, the copy has an existing quantity of 0, a room host and is editable.
                return Result.OK<IAmPlannedOccurrence>(new Occurrence(newQuantity));
            }

            public bool ChangeQuantity(IAmPlannedOccurrence target, int newQuantity, int newExistingQuantity)
            {
                Quantities[target] = Tuple.Create(newQuantity, newExistingQuantity);
                return true;
            }

            public bool Link(IAmPlannedOccurrence occurrence, IExternalItem instance)
            {
                Links.Add(Tuple.Create(occurrence, instance));
                return true;
            }

            /// <summary>
            /// Unlinking is accepted and not recorded.
            /// </summary>
            public void Unlink(IAmPlannedOccurrence occurrence, IExternalItem instance) { }
            /// <summary>
            /// These members throw, so a test fails loudly if the code under test reaches one of
            /// them.
            /// </summary>
            public IEnumerable<IAmPlannedOccurrence> FetchFromDb(global::Domain.AbstractRoom abstractRoom) => throw new NotSupportedException();
            public bool TryDeleteAll(IEnumerable<IAmPlannedOccurrence> toBeDeleted, out IEnumerable<IAmPlannedOccurrence> remaining) => throw new NotSupportedException();
            public Result<IAmPlannedOccurrence> CreateOccurrence(global::Domain.Article article, global::Domain.AbstractRoom abstractRoom, int quantity) => throw new NotSupportedException();
            public Result<IAmPlannedOccurrence> AdjustDbQuantity(IAmPlannedOccurrence occurrence, int newCount) => throw new NotSupportedException();
            /// <summary>
            /// Occurrences removed through DeleteOccurrence, in call order.
            /// </summary>
            public readonly List<IAmPlannedOccurrence> Deleted = new List<IAmPlannedOccurrence>();
            public bool DeleteOccurrence(IAmPlannedOccurrence dbItem)
            {
                Deleted.Add(dbItem);
                return true;
            }
        }

        /// <summary>
        /// Builds count instances with keys D0, D1 and so on. When an occurrence is given, every
        /// instance is mapped to it as already linked; otherwise the link map is null.
        /// </summary>
        private static GroupOfInstancesContainer<ModelElement, IAmPlannedOccurrence> Group(int count, IAmPlannedOccurrence linkedTo = null)
        {
            var instances = Enumerable.Range(0, count).Select(i => new ModelElement("i" + i, "D" + i)).ToList();
            return new GroupOfInstancesContainer<ModelElement, IAmPlannedOccurrence>(instances,
                linkedTo == null ? null : instances.ToDictionary(i => i, i => linkedTo));
        }

        [Fact]
        public void An_occurrence_matched_to_two_groups_is_split_and_keeps_the_rest_of_its_quantity()
        {
            var storage = new Storage();
            var planned = new Occurrence(quantity: 5, existing: 2);
            // Both instances of this group are already linked to planned.
            var linkedGroup = Group(2, planned);
            // Groups of 1 and 2 instances share one occurrence of 5, so the occurrence has to be
            // split.
            var match = new MatchedGroupOfInstances<ModelElement, IAmPlannedOccurrence>(planned, new[] { Group(1), linkedGroup });

            // ToList runs the split to completion before the storage records are read.
            var result = new SyncOccurrencesHelper<ModelElement>(storage, storage).Split(match, null).ToList();

            // The larger group gets a copy with its own count; its linked instances follow it.
            Assert.Equal(2, storage.Copies.Single().Item1);
            Assert.Equal(2, storage.Links.Count);
            // The two linked instances move to the copy rather than staying on the original.
            Assert.All(storage.Links, link => Assert.NotSame(planned, link.Item1));
            // The original keeps the rest: 5 - 2 planned, and of the 2 existing on site the one not handed on.
            Assert.Equal(Tuple.Create(3, 1), storage.Quantities[planned]);
            Assert.Equal(2, result.Count);
            // One result per group comes back, and the original occurrence is the last of them.
            Assert.Same(planned, result.Last().GaltenixItem);

            // A template's occurrence has no existing equipment to share.
            var inTemplate = new Occurrence(quantity: 5, existing: 2, host: OccurrenceHost.RoomTemplate);
            new SyncOccurrencesHelper<ModelElement>(storage, storage).Split(
                new MatchedGroupOfInstances<ModelElement, IAmPlannedOccurrence>(inTemplate, new[] { Group(1), Group(2) }), null).ToList();
            // This is the same split as above, except that the original keeps an existing quantity
            // of 0 instead of 2 - 1 = 1.
            Assert.Equal(Tuple.Create(3, 0), storage.Quantities[inTemplate]);
        }

        [Fact]
        public void Occurrences_that_cannot_be_split_are_refused_and_quantities_follow_the_instance_count()
        {
            var storage = new Storage();
            var helper = new SyncOccurrencesHelper<ModelElement>(storage, storage);
            // Wraps an occurrence together with unlinked groups of the given sizes.
            Func<IAmPlannedOccurrence, int[], MatchedGroupOfInstances<ModelElement, IAmPlannedOccurrence>> match = (occurrence, groups) =>
                new MatchedGroupOfInstances<ModelElement, IAmPlannedOccurrence>(occurrence, groups.Select(count => Group(count)));

            // ToList makes the split run inside the Throws call. Here a real existing quantity
            // blocks the split.
            Assert.Throws<ApplicationException>(() => helper.Split(match(new Occurrence(5, realExisting: 1), new[] { 1, 1 }), null).ToList());
            // A gross quantity of 1 cannot be shared between two groups of one instance each.
            Assert.Throws<ApplicationException>(() => helper.Split(match(new Occurrence(1), new[] { 1, 1 }), null).ToList());
            // A non-editable occurrence is not split.
            Assert.Throws<ApplicationException>(() => helper.Split(match(new Occurrence(5, editable: false), new[] { 1, 1 }), null).ToList());
            // None of the refused splits left a copy behind.
            Assert.Empty(storage.Copies);

            var tooFew = new Occurrence(2);
            // With groups of 3 and 1 instances, the quantity rises from 2 to their sum, 4.
            Assert.True(helper.UpdateQuantity(match(tooFew, new[] { 3, 1 })));
            Assert.Equal(4, storage.Quantities[tooFew].Item1);
            var tooMany = new Occurrence(6);
            // The quantity can fall too: 6 planned against 2 instances becomes 2.
            Assert.True(helper.UpdateQuantity(match(tooMany, new[] { 2 })));
            Assert.Equal(2, storage.Quantities[tooMany].Item1);
            // Only the gross quantity changes: the planned existing quantity is written back as it is.
            var withExisting = new Occurrence(2, existing: 1, realExisting: 2);
            // The real existing quantity of 2 plays no part here.
            Assert.True(helper.UpdateQuantity(match(withExisting, new[] { 3 })));
            Assert.Equal(Tuple.Create(3, 1), storage.Quantities[withExisting]);
        }

        /// <summary>A model instance of a category, as the add-ins' instances are.</summary>
        private sealed class Door : ModelElement, IHaveCategory
        {
            /// <summary>
            /// The id doubles as the Number parameter, and every door belongs to the top-level
            /// Doors category.
            /// </summary>
            public Door(string id) : base(id, id) { }
            public string Type => "Door";
            public bool IsCategorySubCategory => false;
            public string CategoryName => "Doors";
            public string ParentCategoryName => null;
            public int CategoryId => 1;
        }

        /// <summary>The model side as the sync method drives it: what it deletes and places.</summary>
        private sealed class Model : IModelInstancesMethodsProvider<Door, ModelElement, ModelElement>, IAddonOccurrenceSyncer<Door>
        {
            /// <summary>
            /// Instances the method deleted, in call order.
            /// </summary>
            public readonly List<Door> Deleted = new List<Door>();
            /// <summary>
            /// The count requested by each placement call, in call order.
            /// </summary>
            public readonly List<int> Placed = new List<int>();
            /// <summary>
            /// Occurrences handed to SyncOccurrences, in call order.
            /// </summary>
            public readonly List<IAmPlannedOccurrence> Synced = new List<IAmPlannedOccurrence>();

            public bool DeleteExternalInstance(Door instance)
            {
                Deleted.Add(instance);
                return true;
            }

            public bool AddExternalInstance(ModelElement room, ModelElement article, int count, out IEnumerable<Door> added, out string error)
            {
                Placed.Add(count);
                // Every placement succeeds and returns the requested number of new doors, with ids
                // built from the call number and the position, such as new1.0 for the first door
                // of the first call.
                added = Enumerable.Range(0, count).Select(i => new Door("new" + Placed.Count + "." + i)).ToList();
                error = null;
                return true;
            }

            public void SyncOccurrences(IMatchedGroupOfInstances<Door, IAmPlannedOccurrence> matchedOccurrence, ResultContainerArticleContent syncArticleResult) => Synced.Add(matchedOccurrence.GaltenixItem);
            /// <summary>
            /// These tests never call this member; it throws if reached.
            /// </summary>
            public IAttributeConfiguration GetAttributeConfigurationForSyncing(Door instance) => throw new NotSupportedException();
        }

        /// <summary>
        /// Builds doors named prefix0, prefix1 and so on, and maps the first `linked` of them to
        /// the occurrence as already linked. Unlike Group, the link map is an empty dictionary
        /// rather than null when nothing is linked.
        /// </summary>
        private static GroupOfInstancesContainer<Door, IAmPlannedOccurrence> Doors(string prefix, int count, IAmPlannedOccurrence linkedTo = null, int linked = 0)
        {
            var doors = Enumerable.Range(0, count).Select(i => new Door(prefix + i)).ToList();
            return new GroupOfInstancesContainer<Door, IAmPlannedOccurrence>(doors, doors.Take(linked).ToDictionary(d => d, d => linkedTo));
        }

        // In the model's direction: the model is brought to the plan - surplus instances go
        // (unlinked ones first), missing ones are placed, instances of no planned occurrence or item
        // are deleted, and what is left is linked and synced.
        [Fact]
        public void Updating_the_model_removes_surplus_places_what_is_missing_and_links_the_rest()
        {
            var storage = new Storage();
            var model = new Model();
            var twoPlanned = new Occurrence(2);
            var threePlanned = new Occurrence(3);
            var notModelled = new Occurrence(1);
            // Three doors against two planned, with s0 already linked; then one door against three
            // planned; then two doors with no occurrence at all.
            var surplusGroup = Doors("s", 3, twoPlanned, linked: 1);
            var shortGroup = Doors("t", 1);
            var modelOnly = Doors("m", 2);
            var content = new MatchedArticleInstancesContainer<Door, ModelElement>(
                new LinkedItemBase<ModelElement, global::Domain.Article> { GaltenixItem = new global::Domain.Article(), ExternalElement = new ModelElement("type", "D-1") },
                new IMatchedGroupOfInstances<Door, IAmPlannedOccurrence>[]
                {
                    new MatchedGroupOfInstances<Door, IAmPlannedOccurrence>(twoPlanned, new[] { surplusGroup }),
                    new MatchedGroupOfInstances<Door, IAmPlannedOccurrence>(threePlanned, new[] { shortGroup }),
                    new MatchedGroupOfInstances<Door, IAmPlannedOccurrence>(new[] { modelOnly }),
                })
            {
                // One occurrence that no group matched, and one door that no occurrence matched.
                UnmatchedOccurrences = new[] { notModelled },
                UnmatchedInstances = new[] { new Door("u") },
            };
            var room = new MatchedInstancesByArticleContainer<Door, ModelElement>(new[] { content })
            {
                // A door of an article with no planned counterpart, grouped under the model type
                // W-1.
                InstancesOfUnmatchedArticles = new[] { new Door("x") }.GroupBy(d => (IEnumerable<ModelElement>)new[] { new ModelElement("other", "W-1") }),
            };
            // Model update is chosen, with linking and handling of not-yet-linked elements
            // switched on.
            var options = new SyncOptions { UpdateQuantityModel = true, SynchronizeNotLinked = true, LinkMatchedInstances = true };

            // The same Model object serves as both the instance methods provider and the
            // occurrence syncer.
            var result = new SyncInstancesMethod<Door, ModelElement, ModelElement>(model, model, storage).Synchronize(options,
                new[] { new MatchedInstancesInRoomContainer<Door, ModelElement, ModelElement>(
                    new LinkedItemBase<ModelElement, global::Domain.AbstractRoom> { GaltenixItem = new global::Domain.Room(), ExternalElement = new ModelElement("r", "1.01") }, room) },
                new SyncOccurrencesHelper<Door>(storage, storage));

            // The linked instance stays; one unlinked one of the surplus goes, with the model-only ones and strays.
            Assert.Equal(new[] { "m0", "m1", "s1", "u", "x" }, model.Deleted.Select(d => d.Id).OrderBy(id => id));
            // Three planned minus one door gives 2 placed for threePlanned, followed by 1 for the
            // occurrence that was never modelled.
            Assert.Equal(new[] { 2, 1 }, model.Placed);
            // The 2 + 1 placed instances.
            Assert.Equal(3, result.Changes.CreatedInstancesCount);
            // These are m0, m1, s1, u and x.
            Assert.Equal(5, result.Changes.DeletedInstancesCount);
            // Each occurrence keeps its planned count of instances, the not yet linked ones get linked.
            Assert.Equal(new[] { twoPlanned, threePlanned, notModelled }, model.Synced);
            // The links are s2 for twoPlanned (s0 was already linked), t0 and its two placed doors
            // for threePlanned, and the single placed door for notModelled.
            Assert.Equal(1 + 3 + 1, storage.Links.Count);
            // An instance that is already linked is not linked again.
            Assert.DoesNotContain(storage.Links, link => link.Item2.Id == "s0");
        }

        // The sync screen's count of instances a model update deletes: a surplus on one occurrence is not
        // cancelled by a shortage on another, and a group with no occurrence goes whole.
        [Fact]
        public void The_surplus_of_instances_counts_each_occurrence_apart()
        {
            // Three groups: 3 doors for 2 planned, 1 door for 3 planned, and 2 doors with no
            // occurrence.
            var content = new MatchedArticleInstancesContainer<Door, ModelElement>(
                new LinkedItemBase<ModelElement, global::Domain.Article> { GaltenixItem = new global::Domain.Article(), ExternalElement = new ModelElement("type", "D-1") },
                new IMatchedGroupOfInstances<Door, IAmPlannedOccurrence>[]
                {
                    new MatchedGroupOfInstances<Door, IAmPlannedOccurrence>(new Occurrence(2), new[] { Doors("s", 3) }),
                    new MatchedGroupOfInstances<Door, IAmPlannedOccurrence>(new Occurrence(3), new[] { Doors("t", 1) }),
                    new MatchedGroupOfInstances<Door, IAmPlannedOccurrence>(new[] { Doors("m", 2) }),
                });
            var result = new MatchedInstancesContainer<Door, ModelElement, ModelElement>(new[] { new MatchedInstancesInRoomContainer<Door, ModelElement, ModelElement>(
                new LinkedItemBase<ModelElement, global::Domain.AbstractRoom> { GaltenixItem = new global::Domain.Room(), ExternalElement = new ModelElement("r", "1.01") },
                new MatchedInstancesByArticleContainer<Door, ModelElement>(new[] { content })) });

            // The first group counts 3 - 2 = 1 and the shortage counts 0 rather than -2; the group
            // of 2 without an occurrence is added whole.
            Assert.Equal(1 + 2, result.ExcessiveInstancesCount);
        }

        // In the plan's direction: occurrences take the instance counts where they may (on an
        // equipment list, editable), an ambiguous match or one without a list is left alone, and
        // occurrences no instance matched are deleted where they may be.
        [Fact]
        public void Updating_the_plan_follows_the_instance_counts_where_the_occurrence_allows_it()
        {
            var storage = new Storage();
            var model = new Model();
            // The occurrences with a list type sit on an equipment list; onNoList has none, and
            // ambiguous is matched with ambiguity below.
            var counted = new Occurrence(2, listType: 5);
            var locked = new Occurrence(4, listType: 5, editable: false);
            var onNoList = new Occurrence(1);
            var ambiguous = new Occurrence(1, listType: 5);
            var gone = new Occurrence(1, listType: 5);
            var goneLocked = new Occurrence(1, listType: 5, editable: false);
            var content = new MatchedArticleInstancesContainer<Door, ModelElement>(
                new LinkedItemBase<ModelElement, global::Domain.Article> { GaltenixItem = new global::Domain.Article(), ExternalElement = new ModelElement("type", "D-1") },
                new IMatchedGroupOfInstances<Door, IAmPlannedOccurrence>[]
                {
                    new MatchedGroupOfInstances<Door, IAmPlannedOccurrence>(counted, new[] { Doors("c", 3) }),
                    new MatchedGroupOfInstances<Door, IAmPlannedOccurrence>(locked, new[] { Doors("l", 1) }),
                    new MatchedGroupOfInstances<Door, IAmPlannedOccurrence>(onNoList, new[] { Doors("n", 2) }),
                    new MatchedGroupOfInstances<Door, IAmPlannedOccurrence>(ambiguous, new[] { Doors("a", 2) }, withAmbiguity: true),
                })
            {
                UnmatchedOccurrences = new[] { gone, goneLocked },
            };
            // Plan update is chosen instead of model update.
            var options = new SyncOptions { UpdateQuantityGaltenix = true, SynchronizeNotLinked = true, LinkMatchedInstances = true };

            var result = new SyncInstancesMethod<Door, ModelElement, ModelElement>(model, model, storage).Synchronize(options,
                new[] { new MatchedInstancesInRoomContainer<Door, ModelElement, ModelElement>(
                    new LinkedItemBase<ModelElement, global::Domain.AbstractRoom> { GaltenixItem = new global::Domain.RoomTemplate(), ExternalElement = new ModelElement("r", "T-1") },
                    new MatchedInstancesByArticleContainer<Door, ModelElement>(new[] { content })) },
                new SyncOccurrencesHelper<Door>(storage, storage));

            // Only counted changes, from 2 to match its 3 doors.
            Assert.Equal(3, storage.Quantities[counted].Item1);
            // locked, onNoList and ambiguous keep their quantities.
            Assert.Single(storage.Quantities);
            // The locked occurrence is still synced and linked; onNoList and ambiguous are neither
            // synced nor linked.
            Assert.Equal(new[] { counted, locked }, model.Synced);
            Assert.Equal(new[] { "c0", "c1", "c2", "l0" }, storage.Links.Select(link => link.Item2.Id));
            // gone is deleted, while goneLocked stays because it is not editable.
            Assert.Equal(new IAmPlannedOccurrence[] { gone }, storage.Deleted);
            Assert.Equal(1, result.Changes.QuantityChangedCount);
            Assert.Equal(1, result.Changes.DeletedOccurrencesCount);
            // Nothing in the model changes in this direction.
            Assert.Empty(model.Deleted);
            Assert.Empty(model.Placed);
        }
    }
}
