/*
 * Room template search view model. It reuses the shared search base with a fresh room template
 * quick-search filter builder, so each instance caches its own tooltip.
 */
using Desktop.Common.Filter;
using Desktop.Common.Search;
using Domain;
using Domain.Services.Filter;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Multithreading;
using Infrastructure.ORM.Property.Mapper;

namespace Desktop.Rooms.Navigation
{
  /// <summary>
  /// ViewModel for room template search
  /// </summary>
  public class RoomTemplateSearchViewModel : BaseSearchViewModel<RoomTemplate>
  {
    public RoomTemplateSearchViewModel(Mediator scope, IUser user, IItemPropertyMapperFactory propertyMapperFactory, 
      ISearchService searchService, ISearchColumnDefinitionBuilder definitionBuilder, IAsyncHelper asyncHelper,
        ISearchFactory searchFactory, IMessenger perspectiveMessenger, Desktop.Common.Filter.ViewModels.ValueSelectorFactory valueSelectorFactory) : 
        base(scope, user, propertyMapperFactory, searchService, definitionBuilder, perspectiveMessenger, asyncHelper, searchFactory, new RoomTemplateQuickSearchFilterBuilder(), valueSelectorFactory)
    { }

    /// <summary>
    /// No template-specific selection is cleared here.
    /// </summary>
    protected override void ClearEntitySpecificSelection() { }
  }
}
