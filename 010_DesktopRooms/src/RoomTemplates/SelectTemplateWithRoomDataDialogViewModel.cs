/*
 * Backs a dialog that lets the user pick a room template other than the one selected in the
 * mediator scope. Init captures that scope template, builds a preloaded list whose refreshes call
 * SearchFunction, and sets up a dropdown of three template types. SearchFunction combines a filter
 * that excludes the scope template, the chosen type's filter and, when a query is typed, a name or
 * function-number text filter. Search text, dropdown changes and the search command each trigger
 * UpdateFromSource. Ok and Cancel set DialogResult, detach the dropdown handler and then close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Desktop.Common.Dialogs;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property.Mapper;
using Domain;
using Infrastructure.Extensions;
using Languages;

namespace Desktop.Rooms.RoomTemplates
{
    public class SelectTemplateWithRoomDataDialogViewModel : ViewModelBase
    {
        private readonly Mediator scope;
        private readonly Lazy<IDbItemBuilderFactory> builderFactory;
        private readonly IInjectionFactory<IColumnBuilder<RoomTemplate>> columnBuilderFactory;
        private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;
        private readonly IListExporter listExporter;
        /// <summary>
        /// Backing field for SearchQuery. It may be null, and the getter turns null into an empty
        /// string, so the filters and emptiness checks never see null.
        /// </summary>
        private string searchText;
        private PreloadedItemsListViewModel<RoomTemplate> roomTemplateList;
        /// <summary>
        /// In practice this holds a TemplateType. SearchFunction casts it, so assigning any other
        /// type would throw on the next list refresh.
        /// </summary>
        private object selectedTemplateType;
        /// <summary>
        /// The template that was selected in scope when the dialog opened. Unlike
        /// SelectedRoomTemplate, list selection never changes it, so the exclusion filter stays
        /// fixed for the dialog's lifetime.
        /// </summary>
        private RoomTemplate scopeRoomTemplate;

        public SelectTemplateWithRoomDataDialogViewModel(Mediator scope,
            Lazy<IDbItemBuilderFactory> builderFactory,
            IInjectionFactory<IColumnBuilder<RoomTemplate>> columnBuilderFactory,
            IItemPropertyMapperFactory itemPropertyMapperFactory,
            IListExporter listExporter)
        {
            this.scope = scope;
            this.builderFactory = builderFactory;
            this.columnBuilderFactory = columnBuilderFactory;
            this.itemPropertyMapperFactory = itemPropertyMapperFactory;
            this.listExporter = listExporter;
            // CanOk is evaluated again whenever this code raises CanExecuteChanged for OkCommand,
            // which Init and OnTemplateSelectionChanged do.
            OkCommand = new DelegateCommand(OnOk, CanOk);
            CancelCommand = new DelegateCommand(OnCancel);
            SearchCommand = new DelegateCommand(OnSearchChanged, CanSearch);
            Init();
        }

        public string Title
        {
            get { return Language.GetLang("LANG_STANDARD_ROOMS"); }
        }

        public string DialogTitle
        {
            get { return Language.GetLang("LANG_SELECT_TEMPLATE_WITH_ROOM_DATA"); }
        }

        public PreloadedItemsListViewModel<RoomTemplate> RoomTemplateList
        {
            get { return roomTemplateList; }
            set
            {
                roomTemplateList = value; 
                Notify("RoomTemplateList");
            }
        }

        public DropdownMenuViewModel DropdownMenu {get; set;}

        public DelegateCommand SearchCommand { get; private set; }

        /// <summary>
        /// Setting the query refreshes the list at once and reruns SearchFunction. RoomTemplateList
        /// must already exist for this to work, which holds once the constructor has run Init.
        /// </summary>
        public string SearchQuery
        {
            get { return searchText ?? string.Empty; }
            set
            {
                searchText = value;
                Notify("SearchQuery");
                SearchCommand.RaiseCanExecuteChanged();
                RoomTemplateList.UpdateFromSource();
            }
        }

        public DelegateCommand OkCommand { get; private set; }

        public DelegateCommand CancelCommand { get; private set; }

        /// <summary>
        /// Starts as the scope template set in Init, then follows the first item of the list
        /// selection. An empty selection leaves it unchanged.
        /// </summary>
        public RoomTemplate SelectedRoomTemplate { get; set; }

        public object SelectedTemplateType
        {
            get { return selectedTemplateType; }
            set
            {

                selectedTemplateType = value;
                Notify("SelectedTemplateType");
            }
        }

        private DbFilter TextSearchFilter
        {
            get
            {
                // Matches templates whose Name or RoomFunctionNumber contains the query. For
                // example, the query "12" keeps both a template named "Lab 12" and one with
                // function number "120".
                return DbFilter.For<RoomTemplate>(f => f.Where( roomTemplate => roomTemplate.Name).Contains(SearchQuery).
                    Or(roomTemplate => roomTemplate.RoomFunctionNumber).Contains(SearchQuery)
                );
            }
        }

        private DbFilter AllTemplatesFilter
        {
            get
            {
                // This is the union of the other two type filters: TemplateType equal to "R" or
                // null. A template with any other TemplateType value therefore appears under none
                // of the three choices.
                return DbFilter.For<RoomTemplate>(f => f.Where(roomTemplate => roomTemplate.TemplateType).IsEqualTo("R").Or(roomTemplate => roomTemplate.TemplateType).IsNull());
            }
        }

        private DbFilter RoomTemplateFilter
        {
            get
            {
                return DbFilter.For<RoomTemplate>(f => f.Where(roomTemplate => roomTemplate.TemplateType).IsNull());

            }
        }
        
        private DbFilter RoomDataFilter
        {
            get
            {
                return DbFilter.For<RoomTemplate>(f => f.Where(roomTemplate => roomTemplate.TemplateType).IsEqualTo("R"));
                
            }
        }

        public IList<RoomTemplate> SearchFunction(SortDescriptionCollection sortDescription, DbFilter filter)
        {
            // Keeps the template that was selected in scope out of the list. It must not be null
            // here, or reading its Id throws.
            var skipFilter = DbFilter.For<RoomTemplate>(f => f.Where(roomTemplate => roomTemplate.Id).IsNotEqualTo(scopeRoomTemplate.Id));
            // The cast relies on SelectedTemplateType holding a TemplateType, which every dropdown
            // entry built by GetTemplateTypes is.
            var typeFilter = ((TemplateType) SelectedTemplateType).TemplateFilter;
            
            // With an empty query, only the exclusion and type filters apply and the incoming
            // filter is not used. With a query, the incoming filter, the type filter, the
            // exclusion filter and the text filter must all match.
            if (SearchQuery.IsNullOrEmpty())
            {
                return builderFactory.Value.Get<RoomTemplate>().Filter(skipFilter.And(typeFilter)).Get().ToList();
            }
            var updatedFilters = filter.And(typeFilter).And(skipFilter).And(TextSearchFilter);
            return builderFactory.Value.Get<RoomTemplate>().Filter(updatedFilters).Get().ToList();
        }

        private void Init()
        {
            // Runs before the list is built, because SearchFunction reads the scope template on
            // every refresh.
            SelectedRoomTemplate = scope.For<RoomTemplate>().Selection.Get().FirstOrDefault();
            scopeRoomTemplate = SelectedRoomTemplate;
            var listParameters = new ListParameters<RoomTemplate>(builderFactory.Value)
                .SortBy(roomTemplate => roomTemplate.RoomFunctionNumber)
                .DefaultColumns(columnBuilder =>
                {
                    columnBuilder.SetDefaultColumn(roomTemplate => roomTemplate.RoomFunctionNumber);
                    columnBuilder.SetDefaultColumn(roomTemplate => roomTemplate.Name);
                });

            // SearchFunction is passed as the data source, so every UpdateFromSource call on this
            // list rebuilds its items by running that query.
            RoomTemplateList = new PreloadedItemsListViewModel<RoomTemplate>(SearchFunction, listParameters, false,
                columnBuilderFactory, itemPropertyMapperFactory, listExporter, "SelectTemplateWithRoomDataDialogViewModel");

            var templateTypes = GetTemplateTypes();
            // The first entry, the "all" choice, is the initial selection. SelectedTemplateType
            // mirrors it so that SearchFunction has a type before the refresh below.
            DropdownMenu = new DropdownMenuViewModel(templateTypes, templateTypes.First(), "TypeTitle", Language.GetLang("LANG_ROOM_TEMPLATE_TYPE"));
            SelectedTemplateType = DropdownMenu.DropdownSelection;
            DropdownMenu.SelectionChanged += OnTemplateTypeChanged;

            // Only the first selected template is used. Clearing the selection passes null, which
            // OnTemplateSelectionChanged ignores.
            RoomTemplateList.SelectionChanged += list => OnTemplateSelectionChanged(list.FirstOrDefault());
            // A double-click confirms the dialog only when CanOk would also allow the Ok command.
            RoomTemplateList.OnDoubleClickEvent += items =>
            {
                if (CanOk(null))
                    OkCommand.Execute(null);
            };
            Notify(() => DialogTitle);
            // The first load happens here, once the scope template, the template type and all
            // handlers are in place.
            RoomTemplateList.UpdateFromSource();
            OkCommand.RaiseCanExecuteChanged();
        }

        private IList<object> GetTemplateTypes()
        {
            var templateTypes = new List<object>
            {
                new TemplateType(Language.GetLang("LANG_ALL"), AllTemplatesFilter),
                new TemplateType(Language.GetLang("LANG_STANDARD_ROOMS"), RoomTemplateFilter),
                new TemplateType(Language.GetLang("LANG_RDS_VALUES"), RoomDataFilter)
            };
            return templateTypes;
        }
        
        private void OnTemplateSelectionChanged(RoomTemplate selectedRoomTemplate)
        {
            if (selectedRoomTemplate == null)
            {
                return;
            }
            SelectedRoomTemplate = selectedRoomTemplate;
            OkCommand.RaiseCanExecuteChanged();
        }

        private void OnTemplateTypeChanged(object sender, DropdownMenuSelectionChangedEventArgs args)
        {
            // Stores the new type before refreshing, because SearchFunction reads
            // SelectedTemplateType to choose the type filter.
            SelectedTemplateType = args.NewValue;
            RoomTemplateList.UpdateFromSource();
        }

        private void UnsubscribeTypeChanged()
        {
            // Detaching the handler means later dropdown selection changes no longer call back
            // into this view model to refresh its list.
            DropdownMenu.SelectionChanged -= OnTemplateTypeChanged;
        }

        private bool CanSearch(object param)
        {
            return true;
        }

        private void OnSearchChanged(object param)
        {
            RoomTemplateList.UpdateFromSource();
        }

        private bool CanOk(object obj)
        {
            // All three conditions must hold: a row is selected, SelectedRoomTemplate is set, and
            // the scope still has a selected template. Because Init fills SelectedRoomTemplate
            // from the scope, the list-selection check is what keeps Ok disabled until the user
            // picks a row.
            return !RoomTemplateList.Selection.IsNullOrEmpty() && SelectedRoomTemplate != null && !scope.For<RoomTemplate>().Selection.Get().IsNullOrEmpty();
        }

        private void OnOk(object obj)
        {
            // True marks confirmation, while OnCancel sets false. Both detach the dropdown handler
            // before calling Close.
            DialogResult = true;
            UnsubscribeTypeChanged();
            Close();
        }

        private void OnCancel(object param)
        {
            DialogResult = false;
            UnsubscribeTypeChanged();
            Close();
        }
    }
}
