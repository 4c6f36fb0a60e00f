/*
 * Declares the row contract of the occurrence comparison. The factory turns one matched result,
 * one group of model instances or one project occurrence into a row for a given perspective. The
 * provider gives each perspective three row sources: linked items, model objects without a project
 * item, and project items alone.
 */
using System.Collections.Generic;

namespace Desktop.Common.Occurrences.ExternalComparison.Rows
{
    /// <summary>
    /// There is one overload per row kind, and all of them take the perspective that the row is
    /// shown in.
    /// </summary>
    public interface IOccurrenceMatchResultRowViewModelFactory
    {
        Rows.RowImplementations.OccurrenceMatchResultRowViewModel CreateForPerspective(Integration.Concepts.ExternalDataSources.MatchResult.ResultTypes.IOccurrenceMatchResult ocurrenceMatchResult, Perspective.ModuleType perspectiveType);
        /// <summary>
        /// Used for model instances that have no matching occurrence.
        /// </summary>
        Rows.RowImplementations.ExternalOccurrencesOnlyRowViewModel CreateForPerspective(Integration.Concepts.ExternalDataSources.IInstanceGroupedForType instanceGroup, Perspective.ModuleType perspectiveType);

        /// <summary>
        /// Used for a project occurrence that has no model instance.
        /// </summary>
        Rows.RowImplementations.GaltenixOccurrencesOnlyRowViewModel CreateForPerspective(Domain.Occurrence occurrence, Perspective.ModuleType perspectiveType);
    }

    public interface IOccurrenceMatchResultRowViewModelProvider
    {
        /// <summary>
        /// The linked and project-item calls take the attribute definitions to load, and the
        /// unlinked calls take none.
        /// </summary>
        IEnumerable<Rows.RowImplementations.BaseRowViewModel> GetRowViewModelsForLinkedItems(IEnumerable<Integration.Concepts.ILinkedItem<Integration.Concepts.ExternalDataSources.Articles.IExternalArticle, Domain.Article>> selectedLinkedItems, IEnumerable<Infrastructure.ORM.IAttributeDefinition> attributes);
        IEnumerable<Rows.RowImplementations.BaseRowViewModel> GetRowViewModelsForUnlinkedItems(IEnumerable<Integration.Concepts.ExternalDataSources.Articles.IExternalArticle> externalArticles);
        IEnumerable<Rows.RowImplementations.BaseRowViewModel> GetRowViewModelsForArticles(IEnumerable<Domain.Article> articles, IEnumerable<Infrastructure.ORM.IAttributeDefinition> attributeDefinitions);

        /// <summary>
        /// The room perspective's counterparts of the three article calls above.
        /// </summary>
        IEnumerable<Rows.RowImplementations.BaseRowViewModel> GetRowViewModelsForLinkedRooms(IEnumerable<Integration.Concepts.ILinkedItem<Integration.Concepts.ExternalDataSources.Rooms.IExternalRoom, Domain.Room>> selectedLinkedRooms, IEnumerable<Infrastructure.ORM.IAttributeDefinition> attributeDefinitions);
        IEnumerable<Rows.RowImplementations.BaseRowViewModel> GetRowViewModelsForUnlinkedRooms(IEnumerable<Integration.Concepts.ExternalDataSources.Rooms.IExternalRoom> externalRooms);
        IEnumerable<Rows.RowImplementations.BaseRowViewModel> GetRowViewModelsForRooms(IEnumerable<Domain.Room> rooms, IEnumerable<Infrastructure.ORM.IAttributeDefinition> attributeDefinitions);
    }
}


