/*
 * Fetches a planned article by its internal id.
 */
using Domain;
using Integration.Components.Concepts;

namespace Integration.Import.Services
{
    public interface IPlannedItemsManager
    {
        Article GetById(PlannedArticleId internalId);
    }
}
