/*
 * Room search view model. It hands the shared search base a new room quick-search filter builder.
 * When the base asks for entity-specific selection to be cleared, it empties the mediator's room
 * level and classification selections.
 */
using Desktop.Common.Filter;
using Desktop.Common.Search;
using Desktop.Rooms;
using Domain;
using Domain.Services.Filter;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Multithreading;
using Infrastructure.ORM.Property.Mapper;

namespace Desktop.Rooms.Navigation
{
  /// <summary>
  /// ViewModel for room search.
  /// </summary>
  public class RoomSearchViewModel : BaseSearchViewModel<Room>
  {
    private readonly Mediator scope;

    public RoomSearchViewModel(Mediator scope, IUser user, IItemPropertyMapperFactory propertyMapperFactory, 
      ISearchService searchService, ISearchColumnDefinitionBuilder definitionBuilder, IAsyncHelper asyncHelper,
        ISearchFactory searchFactory, IMessenger perspectiveMessenger, Desktop.Common.Filter.ViewModels.ValueSelectorFactory valueSelectorFactory) : 
        base(scope, user, propertyMapperFactory, searchService, definitionBuilder, perspectiveMessenger, asyncHelper, searchFactory, new RoomQuickSearchFilterBuilder(), valueSelectorFactory)
    {
      this.scope = scope;
    }

    /// <summary>
    /// Empties the room level, classification type and classification entry selections of the
    /// shared scope; no other selection is touched here.
    /// </summary>
    protected override void ClearEntitySpecificSelection()
    {
      scope.For<RoomLevel>().Selection.Clear();
      scope.For<ClassificationType>().Selection.Clear();
      scope.For<ClassificationEntry>().Selection.Clear();
    }
  }
}
