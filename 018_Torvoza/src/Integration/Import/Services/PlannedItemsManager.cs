/*
 * Unwraps planned articles: GetByID asks the injected planned-articles repository for the
 * container with an internal id and returns its Native article. The class implements no interface
 * and keeps no other state.
 */
using Domain;
using Integration.Components;
using Integration.Components.Concepts;

namespace Integration.Import.Services
{
	public class PlannedItemsManager
	{
		private readonly IPlannedArticlesRepository<Components.Loading.Planned.PlannedArticleContainer> repository;

		public PlannedItemsManager(IPlannedArticlesRepository<Components.Loading.Planned.PlannedArticleContainer> repository)
		{
			this.repository = repository;
		}

		public Article GetByID(PlannedArticleId internalId)
		{
			var container = repository.GetByID(internalId);
			
			var article = container.Native;

			return article;
		}
	}
}
