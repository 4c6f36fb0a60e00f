/*
 * Adds to each link between a modelled instance and a planned occurrence the article on each side
 * and the article each one is linked to on the other side. It fetches the articles related to the
 * instances and occurrences, then asks each repository for its articles linked to the other side's
 * articles. It merges the two link lists and resolves every input link against these in-memory
 * lists. Each repository method is called once per call with a single batch of ids.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.Extensions;

namespace Integration.Components.Matching
{
    public class InstanceWithArticleLinksProvider : IInstanceInfoLoader<InstanceWithArticleLink>
    {
        private readonly IModelledArticlesRepository modelledRepository;
        private readonly IPlannedArticlesRepository plannedRepository;

        public InstanceWithArticleLinksProvider(IModelledArticlesRepository modelledRepository, IPlannedArticlesRepository plannedRepository)
        {
            this.modelledRepository = modelledRepository;
            this.plannedRepository = plannedRepository;
        }

        public IEnumerable<InstanceWithArticleLink> ExtendWithExtraInfo(IEnumerable<IInstanceLink> relationships)
        {

            // Reuses a list as it is, treats null as empty and otherwise materializes the input
            // once, because the links are enumerated three times below. With no links, every query
            // gets an empty id set and the result is empty.
            IList<IInstanceLink> linksList = relationships as IList<IInstanceLink> ?? (relationships ?? Enumerable.Empty<IInstanceLink>()).ToList();

            //ModelledInstanceWithArticle 
            IEnumerable<IRelatedItem<ModelledArticleInfo, Integration.Components.Concepts.ModelledInstanceId>> modelledArticlesByInstances =
                modelledRepository.GetRelatedTo(linksList.Select(x => x.Modelled.Id));

            // Materialized into (instance id, article) pairs so that the repeated First lookups
            // below search a fixed list instead of enumerating the repository result again.
            var modelledArticlesByInstancesGrouping = modelledArticlesByInstances.
                Select(x => new {InstanceID = x.RelatedTo, Article = x.Item}).
                ToList();

            //PlannedInstanceWithArticle
            IEnumerable<IRelatedItem<PlannedArticleInfo, Integration.Components.Concepts.PlannedOccurrenceId>> plannedArticlesByInstances =
                plannedRepository.GetRelatedTo(linksList.Select(x => x.Planned.Id));

            var plannedArticlesByInstancesGrouping = plannedArticlesByInstances.
                Select(x => new { InstanceID = x.RelatedTo, Article = x.Item }).
                ToList();

            //ModelledArticleLinks
            IEnumerable<IRelatedItem<ModelledArticleInfo, Integration.Components.Concepts.PlannedArticleId>> modelledArticlesLinkedTo =
                modelledRepository.GetLinkedTo(plannedArticlesByInstancesGrouping.Select(x => x.Article.Id));

            // Pairs each modelled article with the planned article object it was reached through.
            // If GetLinkedTo returns modelled article MA related to planned article id 7, the
            // fetched planned article with id 7 becomes its partner. First throws if no such
            // planned article was fetched.
            var ModelledArticlesLinkedToGrouping = modelledArticlesLinkedTo.
                Select(x => new { PlannedArticleId = x.RelatedTo, MArticleInfo = x.Item }).
                Select(x => new
                            {
                                Modelled = x.MArticleInfo, 
                                Planned = 
                                    plannedArticlesByInstancesGrouping.First(p => p.Article.Id.Equals(x.PlannedArticleId)).Article
                            }).ToList();

            //PlannedArticlesLinks
            IEnumerable<IRelatedItem<PlannedArticleInfo, Integration.Components.Concepts.ModelledArticleId>> plannedArticlesLinkedTo =
                plannedRepository.GetLinkedTo(modelledArticlesByInstancesGrouping.Select(x => x.Article.Id));

            // Does the same as the step above from the modelled side, giving (modelled, planned)
            // pairs of the same shape so that both lists can be combined.
            var PlannedArticlesLinkedToGrouping = plannedArticlesLinkedTo.
                Select(x => new { ModelledArticleId = x.RelatedTo, PArticleInfo = x.Item }).
                Select(x => new
                {
                    Modelled =
                        modelledArticlesByInstancesGrouping.First(m => m.Article.Id.Equals(x.ModelledArticleId)).Article,
                    Planned = x.PArticleInfo
                }).ToList();

            //Union of the articles (and their links toghether)

            var linkedArticles = PlannedArticlesLinkedToGrouping.UnionWith(ModelledArticlesLinkedToGrouping, x => x.Modelled.Id, x => x.Planned.Id).ToList();


            // Resolves each link in three stages. First it finds the instance's and the
            // occurrence's own articles by id. Then it takes the first pair in linkedArticles
            // whose modelled or planned id matches. Then it builds the result objects. For
            // example, instance M1 with article MA and occurrence P1 with article PA linked to MA
            // gives Article = MA and LinkedPlannedArticle = PA on the modelled side. Each First
            // throws InvalidOperationException when nothing matches, so an article with no link
            // fails the whole call.
            return linksList.
                Select(x => new
                {
                    Modelled = new
                    {
                        Instance = x.Modelled,
                        Article = modelledArticlesByInstancesGrouping.First(m => m.InstanceID.Equals(x.Modelled.Id)).Article
                    },
                    Planned = new
                    {
                        Occurrence = x.Planned,
                        Article = plannedArticlesByInstancesGrouping.First(p => p.InstanceID.Equals(x.Planned.Id)).Article
                    }
                }).
                ToList().
                Select(x => new
                {
                    Modelled = new
                    {
                        Instance = x.Modelled.Instance,
                        Article = linkedArticles.First(a => a.Modelled.Id.Equals(x.Modelled.Article.Id))
                    },
                    Planned = new
                    {
                        Occurrence = x.Planned.Occurrence,
                        Article = linkedArticles.First(a => a.Planned.Id.Equals(x.Planned.Article.Id))
                    }
                }).
                ToList().
                Select(x => new InstanceWithArticleLink()
                            {
                                Modelled = new MInstanceInfoWithArticle()
                                           {
                                               Instance = x.Modelled.Instance, 
                                               Article = x.Modelled.Article.Modelled, 
                                               LinkedPlannedArticle = x.Modelled.Article.Planned
                                           },
                                Planned = new POccurrenceInfoWithArticle()
                                          {
                                              Occurrence = x.Planned.Occurrence, 
                                              Article = x.Planned.Article.Planned, 
                                              LinkedModelledArticle = x.Planned.Article.Modelled
                                          }
                            }).
                AsList();
        }
    }
}
