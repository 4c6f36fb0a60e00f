/*
 * Fetches a planned article by its internal id from the repository and returns the domain Article
 * held in the container's Native property.
 */
using Infrastructure.ORM;
namespace Integration.Import.Services
{
    using Domain;
    using Integration.Components;
    using Integration.Components.Concepts;
    using Integration.Components.Loading.Planned;
    using Article = Domain.Article;

    public class PlannedItemsManager : IPlannedItemsManager
    {
        private readonly IPlannedArticlesRepository<PlannedArticleContainer> repository;

        public PlannedItemsManager(IPlannedArticlesRepository<PlannedArticleContainer> repository)
        {
            this.repository = repository;
        }

        public Article GetById(PlannedArticleId internalId)
        {
            return this.repository.GetByID(internalId).Native;
        }
    }
}
