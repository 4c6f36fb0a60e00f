/*
 * Exercises InstanceWithArticleLinksProvider over real modelled and planned article repositories
 * whose loaders are in-memory fakes. The constructor wires the two repositories crosswise, each
 * resolving keys through the other's cache, so an article loaded on one side can be matched by key
 * to the other. The fake database records every load as a line, letting the tests assert which
 * lookups reach it and which are answered from the caches. xUnit builds a new instance per test,
 * so caches and the call log start empty each time.
 */
using System.Collections.Generic;
using System.Linq;
using Integration.Components;
using Integration.Components.Concepts;
using Integration.Components.Loading.Modelled;
using Integration.Components.Loading.Planned;
using Integration.Components.Matching;
using Xunit;

namespace Galtenix.Tests.Sync
{
    // The plug-ins' article step: each instance/occurrence pair is extended with its
    // family type and planned item, and each side with the article the other side links to it on
    // the configured key (InstanceWithArticleLinksProvider over the modelled and planned article
    // repositories, as the plug-in's ScopeModule binds them). The loaders stand for the model and
    // the database.
    public class ArticleLinkTests
    {
        private sealed class FamilyType : IModelledArticleContainer
        {
            public FamilyType(string id, string key) { ExtID = id; Key = new ModelledArticleKey(key); }
            public string Label => Description;
            public string UniqueId => (string)ExtID;
            public ModelledArticleExtId ExtID { get; }
            public ModelledArticleKey Key { get; }
            public string Description => "Type " + (string)ExtID;
        }

        private sealed class Model : IModelledArticlesLoader<FamilyType>
        {
            public readonly List<FamilyType> Types = new List<FamilyType>();
            /// <summary>
            /// Filters by ExtID, so ids not in Types are simply left out of the result.
            /// </summary>
            public IEnumerable<FamilyType> LoadBy(IEnumerable<ModelledArticleExtId> ids) => Types.Where(t => ids.Contains(t.ExtID)).ToList();
        }

        private sealed class Database : IPlannedArticlesLoader<PlannedArticleContainer>
        {
            public readonly List<PlannedArticleContainer> Items = new List<PlannedArticleContainer>();
            public readonly List<string> Calls = new List<string>();

            public IEnumerable<PlannedArticleContainer> LoadBy(IEnumerable<PlannedArticleExtId> ids)
            {
                // Logged before filtering, so a lookup that finds nothing still shows up in Calls.
                Calls.Add("ids " + string.Join(",", ids.Select(x => (int)x)));
                return Items.Where(i => ids.Contains(i.ExtID)).ToList();
            }

            public IEnumerable<PlannedArticleContainer> LoadBy(IEnumerable<ModelledArticleKey> keys)
            {
                Calls.Add("keys " + string.Join(",", keys.Select(x => x.Value)));
                // Matches each modelled key against an item's planned key through Equals, which is
                // how K1 on type T1 finds item 100.
                return Items.Where(i => keys.Any(k => k.Equals(i.Key))).ToList();
            }
        }

        private readonly Model model = new Model();
        private readonly Database database = new Database();
        private readonly ModelledArticlesCache<FamilyType> modelledCache = new ModelledArticlesCache<FamilyType>();
        private readonly PlannedArticlesCache<PlannedArticleContainer> plannedCache = new PlannedArticlesCache<PlannedArticleContainer>();
        private readonly PlannedArticlesRepository<PlannedArticleContainer> planned;
        private readonly ModelledArticlesRepository<FamilyType> modelled;

        public ArticleLinkTests()
        {
            // Maps instance to family type and occurrence to item. An id outside these
            // dictionaries throws, so the tests use only i1, i2, 7 and 8.
            var typeOfInstance = new Dictionary<string, string> { ["i1"] = "T1", ["i2"] = "T2" };
            var itemOfOccurrence = new Dictionary<string, int> { ["7"] = 100, ["8"] = 200 };
            modelled = new ModelledArticlesRepository<FamilyType>(modelledCache, model, i => typeOfInstance[i.Value], plannedCache.ResolveToKey, t => null);
            planned = new PlannedArticlesRepository<PlannedArticleContainer>(plannedCache, database, o => itemOfOccurrence[o.Value], modelledCache.ResolveToKey, p => null);

            // T1 and item 100 share key K1, while T2 (K2) and item 200 (K9) share none, giving one
            // linked and one unlinked pair.
            model.Types.Add(new FamilyType("T1", "K1"));
            model.Types.Add(new FamilyType("T2", "K2"));
            database.Items.Add(Item(100, "K1"));
            database.Items.Add(Item(200, "K9"));
        }

        /// <summary>
        /// Each item carries the planned key that is compared with the modelled keys, and the
        /// description the asserts read.
        /// </summary>
        private static PlannedArticleContainer Item(int id, string key) =>
            new PlannedArticleContainer { ExtID = id, Key = new PlannedArticleKey(key), Description = "Item " + id };

        private static InstanceLink Link(string instance, string occurrence) => new InstanceLink
        {
            Modelled = new ModelledInstanceInfo { Id = instance, Status = RequestStatus.Existing },
            Planned = new PlannedOccurrenceInfo { Id = occurrence, Status = RequestStatus.Existing },
        };

        [Fact]
        public void Each_side_gets_its_article_and_the_article_the_key_links_it_to()
        {
            var links = new InstanceWithArticleLinksProvider(modelled, planned)
                .ExtendWithExtraInfo(new[] { Link("i1", "7"), Link("i2", "8") }).ToList();

            // Results keep input order, so links[0] is the i1/7 pair.
            var first = links[0];
            Assert.Equal("Type T1", first.Modelled.Article.Description);
            Assert.Equal("Item 100", first.Modelled.LinkedPlannedArticle.Description);
            Assert.Equal("Item 100", first.Planned.Article.Description);
            Assert.Equal("Type T1", first.Planned.LinkedModelledArticle.Description);
            Assert.Equal(first.Planned.Article.Id, first.Modelled.LinkedPlannedArticle.Id);

            // T2's key K2 is no item's key, item 200's key K9 no type's: each is linked to nothing.
            var second = links[1];
            Assert.Equal("Item 200", second.Planned.Article.Description);
            // An absent counterpart shows as an empty linked article, not null, since IsEmpty is
            // called on it.
            Assert.True(second.Modelled.LinkedPlannedArticle.IsEmpty());
            Assert.True(second.Planned.LinkedModelledArticle.IsEmpty());

            // Items are read once by id; only the key nothing cached holds goes to the database.
            Assert.Equal(new[] { "ids 100,200", "keys K2" }, database.Calls);
            // The planned cache now maps item 100's id back to its key K1.
            Assert.Equal(new PlannedArticleKey("K1"), planned.ResolveToKey(first.Planned.Article.Id));
        }

        [Fact]
        public void An_item_asked_for_by_its_id_must_exist_and_is_read_from_the_cache_once_known()
        {
            var missing = planned.GetByExtId(300);
            Assert.False(missing.HasValue);
            // The error names the requested id in parentheses.
            Assert.Contains("(300)", missing.Exception);

            var found = planned.GetByExtId(100);
            Assert.True(found.HasValue);
            Assert.Equal(RequestStatus.Existing, found.Value.Status);
            Assert.Equal(100, (int)planned.ResolveToExtId(found.Value.Id));

            // The repeated lookup returns the same article id and adds no database call, as the
            // log below shows.
            Assert.Equal(found.Value.Id, planned.GetByExtId(100).Value.Id);
            Assert.Equal(new[] { "ids 300", "ids 100" }, database.Calls);
        }
    }
}
