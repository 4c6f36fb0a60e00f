/*
 * Calls MergeEquipment.GetMergedEquipment with hand-made plan rows, articles, article-to-type
 * links and placed instances, and checks the merged rows. Planned fakes an occurrence in which
 * only the item and the gross quantity vary. Children relates articles by ParentId, and SameType
 * treats two types as equal when their UniqueId values match. Merge bundles the linked pairs with
 * the plan-only articles, uses the item number as the article key, and passes an empty type lookup
 * and an empty string array. Each row's DiffGrossModeledCount is the placed count minus the
 * planned gross quantity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AddIns;
using AddIns.MergeEquipment;
using Domain;
using Domain.Services;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Xunit;

namespace Galtenix.Tests.Sync
{
    // Merge: the room's planned equipment and the model's instances merged into one
    // equipment list (AddIns.MergeEquipment, as the ArchiCAD and Revit equipment lists call it).
    public class EquipmentMergeTests
    {
        /// <summary>A planned occurrence as the CAD side reads it from the plan.</summary>
        private sealed class Planned : IAmPlannedOccurrence
        {
            public Planned(int articleId, int quantity)
            {
                ArticleId = articleId;
                GrossQuantity = quantity;
            }

            public int? QuantityId => null;
            public int GrossQuantity { get; }
            public int? ArticleId { get; }
            public int? ListType => null;
            public string Comment => null;
            public string Priority => null;
            public bool IsEditable => true;
            public IEnumerable<Tuple<string, string>> InstanceAttributeValues => Enumerable.Empty<Tuple<string, string>>();
            public OccurrenceHost Host => OccurrenceHost.Room;
            public int PlannedExistingQuantity => 0;
            public int RealExistingQuantity => 0;
            public bool HasSubArticles => false;
            public object GetValue(IAttributeDefinition attributeDefinition) => null;
        }

        /// <summary>Parent and child by the articles' ParentId (what the child/parent ids of a loaded article say).</summary>
        private sealed class Children : IArticleChildsService
        {
            public DbAttributeDefinition GetChildParentAttributeDefinition() => null;
            /// <summary>
            /// True when either article is the other's direct parent; deeper ancestors are not
            /// followed.
            /// </summary>
            public bool IsParentOrDescendant(Article a, Article b) => b.ParentId == a.Id || b.Id == a.ParentId;
        }

        private sealed class SameType : IEqualityComparer<ModelledItem>
        {
            /// <summary>
            /// Compares by UniqueId only, so two type objects with the same id count as one type.
            /// </summary>
            public bool Equals(ModelledItem x, ModelledItem y) => x?.UniqueId == y?.UniqueId;
            public int GetHashCode(ModelledItem obj) => obj.UniqueId.GetHashCode();
        }

        private static readonly Document Model = new Document("house.pln", false, "House");

        private static ModelledItem Type(string id) => new ModelledItem(new ModelledItem.Core { UniqueId = id, Name = id }, Model);

        /// <summary>
        /// Groups the named instances under their type with an empty item number, the shape
        /// GetMergedEquipment takes for placed types.
        /// </summary>
        private static Tuple<Tuple<ModelledItem, string>, IEnumerable<ModelledInstance>> Placed(ModelledItem type, params string[] ids) =>
            Tuple.Create(Tuple.Create(type, string.Empty), (IEnumerable<ModelledInstance>)ids.Select(i => new ModelledInstance(i, type, Model)).ToList());

        private static List<MergeEquipmentResult> Merge(IEnumerable<IAmPlannedOccurrence> occurrences, Article[] articles,
            IEnumerable<Tuple<Article, ModelledItem>> linked, IEnumerable<Article> planOnly, params Tuple<Tuple<ModelledItem, string>, IEnumerable<ModelledInstance>>[] placed) =>
            new MergeEquipment(new SameType(), a => a.Number, new Children())
                .GetMergedEquipment(occurrences, articles, Tuple.Create(linked, planOnly), placed,
                    Enumerable.Empty<ModelledItem>().ToLookup(t => t.UniqueId), new string[0])
                .ToList();

        [Fact]
        public void Plan_and_model_become_one_list_with_what_is_missing_on_either_side()
        {
            var chair = new Article { Id = 1, Number = "CH", Name = "Chair" };
            var desk = new Article { Id = 2, Number = "DK", Name = "Desk" };
            var lamp = new Article { Id = 3, Number = "LP", Name = "Lamp" };
            var chairType = Type("t-chair");
            var deskType = Type("t-desk");
            var plantType = Type("t-plant");

            // Chair is planned 2 and placed 3, and desk is planned 2 and placed 1. Lamp is planned
            // 1 but is plan-only with no type, and the plant is placed but linked to no article.
            var rows = Merge(new[] { new Planned(1, 2), new Planned(2, 2), new Planned(3, 1) }, new[] { chair, desk, lamp },
                new[] { Tuple.Create(chair, chairType), Tuple.Create(desk, deskType) }, new[] { lamp },
                Placed(chairType, "c1", "c2", "c3"), Placed(deskType, "d1"), Placed(plantType, "p1"));

            // One row per article, plus one model-only row for the plant.
            Assert.Equal(4, rows.Count);
            Assert.Equal(1, rows.Single(r => r.Article == chair).DiffGrossModeledCount);   // one chair more in the model
            Assert.Equal(-1, rows.Single(r => r.Article == desk).DiffGrossModeledCount);   // one desk still to place
            var lampRow = rows.Single(r => r.Article == lamp);
            Assert.Empty(lampRow.Instances);
            // Nothing is placed against the one planned lamp, which gives 0 - 1 = -1.
            Assert.Equal(-1, lampRow.DiffGrossModeledCount);
            var modelOnly = rows.Single(r => r.Article == null);
            Assert.Equal(new[] { "p1" }, modelOnly.Instances.Select(i => i.UniqueId));
        }

        [Fact]
        public void Instances_of_one_type_planned_under_two_items_are_shared_by_planned_quantity()
        {
            var chair = new Article { Id = 1, Number = "CH", Name = "Chair" };
            var armchair = new Article { Id = 4, Number = "AC", Name = "Armchair" };
            var chairType = Type("t-chair");

            // One type is linked to two items, chair planned 1 and armchair planned 2, with three
            // instances placed.
            var rows = Merge(new[] { new Planned(1, 1), new Planned(4, 2) }, new[] { chair, armchair },
                new[] { Tuple.Create(chair, chairType), Tuple.Create(armchair, chairType) }, new Article[0],
                Placed(chairType, "c1", "c2", "c3"));

            Assert.Equal(2, rows.Count);
            // Instances are dealt out by planned quantity, one to the chair and two to the
            // armchair, so both rows differ by 0. The armchair's pair is compared sorted because
            // their order is not fixed.
            Assert.Equal(new[] { "c1" }, rows.Single(r => r.Article == chair).Instances.Select(i => i.UniqueId));
            Assert.Equal(new[] { "c2", "c3" }, rows.Single(r => r.Article == armchair).Instances.Select(i => i.UniqueId).OrderBy(i => i));
            Assert.All(rows, r => Assert.Equal(0, r.DiffGrossModeledCount));
        }

        [Fact]
        public void Model_only_groups_of_one_type_under_two_item_numbers_keep_their_own_instances()
        {
            var chairType = Type("t-chair");

            // Nothing is planned; the same type is placed under item numbers CH and AC, with one
            // and two instances.
            var rows = Merge(new Planned[0], new Article[0], new Tuple<Article, ModelledItem>[0], new Article[0],
                Tuple.Create(Tuple.Create(chairType, "CH"), (IEnumerable<ModelledInstance>)new[] { new ModelledInstance("c1", chairType, Model) }),
                Tuple.Create(Tuple.Create(chairType, "AC"), (IEnumerable<ModelledInstance>)new[] { new ModelledInstance("a1", chairType, Model), new ModelledInstance("a2", chairType, Model) }));

            // All three instances come out, each exactly once, across the two groups.
            Assert.Equal(new[] { "a1", "a2", "c1" }, rows.SelectMany(r => r.Instances).Select(i => i.UniqueId).OrderBy(i => i));
        }
    }
}
