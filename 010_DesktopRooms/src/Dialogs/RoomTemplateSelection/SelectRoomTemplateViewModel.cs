using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Desktop.Common.DialogServices.DialogConfigurations;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;

namespace Desktop.Rooms.Dialogs
{
    /// <summary>
    /// Picks a room template (CommonRoomTemplateDialogs' template choice for switching rooms, new
    /// rooms, data sheets and equipment lists): the templates of the kind the options name, searched
    /// by name or function number, confirmed with OK or a double-click.
    /// </summary>
    public class SelectRoomTemplateViewModel : ViewModelBase
    {
        private readonly Lazy<IDbItemBuilderFactory> builderFactory;
        private readonly IInjectionFactory<IColumnBuilder<RoomTemplate>> columnBuilderFactory;
        private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;
        private readonly IListExporter listExporter;
        private Options dialogOptions = new Options();
        private PreloadedItemsListViewModel<RoomTemplate> roomTemplateList;
        private string searchQuery;

        public SelectRoomTemplateViewModel(Lazy<IDbItemBuilderFactory> builderFactory,
            IInjectionFactory<IColumnBuilder<RoomTemplate>> columnBuilderFactory,
            IItemPropertyMapperFactory itemPropertyMapperFactory,
            IListExporter listExporter)
        {
            this.builderFactory = builderFactory;
            this.columnBuilderFactory = columnBuilderFactory;
            this.itemPropertyMapperFactory = itemPropertyMapperFactory;
            this.listExporter = listExporter;
            OkCommand = new DelegateCommand(OnOk, CanOk);
            CancelCommand = new DelegateCommand(OnCancel);
        }

        /// <summary>
        /// Which templates are listed and whether several can be picked; setting it (re)builds the
        /// list.
        /// </summary>
        public Options DialogOptions
        {
            get => dialogOptions;
            set
            {
                dialogOptions = value ?? new Options();
                dialogOptions.Changed = () => RoomTemplateList?.UpdateFromSource();
                BuildList();
            }
        }

        public PreloadedItemsListViewModel<RoomTemplate> RoomTemplateList
        {
            get => roomTemplateList;
            private set
            {
                roomTemplateList = value;
                Notify(nameof(RoomTemplateList));
            }
        }

        public string SearchQuery
        {
            get => searchQuery ?? string.Empty;
            set
            {
                searchQuery = value;
                Notify(nameof(SearchQuery));
                RoomTemplateList?.UpdateFromSource();
            }
        }

        /// <summary>
        /// The first picked template; null until one is picked.
        /// </summary>
        public RoomTemplate SelectedRoomTemplate => RoomTemplateList?.Selection.FirstOrDefault();

        public DelegateCommand OkCommand { get; }

        public DelegateCommand CancelCommand { get; }

        /// <summary>
        /// Standard templates have no template type; room data templates "R", equipment list
        /// templates "E" (bound to one equipment list type).
        /// </summary>
        public DbFilter TemplateFilter
        {
            get
            {
                var standard = DbFilter.For<RoomTemplate>(f => f.Where(t => t.TemplateType).IsNull());
                var rds = DbFilter.For<RoomTemplate>(f => f.Where(t => t.TemplateType).IsEqualTo(RoomTemplate.RDSRoomTemplateType));
                var equipment = DialogOptions.EquipmentListType == null
                    ? DbFilter.For<RoomTemplate>(f => f.Where(t => t.TemplateType).IsEqualTo(RoomTemplate.EquipmentListRoomTemplateType))
                    : DbFilter.For<RoomTemplate>(f => f.Where(t => t.TemplateType).IsEqualTo(RoomTemplate.EquipmentListRoomTemplateType)
                        .And(t => t.EquipmentListTypeId).IsEqualTo(DialogOptions.EquipmentListType.Id));

                switch (DialogOptions.Show)
                {
                    case ShowType.Templates:
                        return standard;
                    case ShowType.RDSTemplates:
                        return rds;
                    case ShowType.EquipmentTemplates:
                        return equipment;
                    // Rooms only: the templates that are no equipment list (standard and room data).
                    case ShowType.OnlyRoom:
                    case ShowType.None:
                        return standard.Or(rds);
                    // Rooms and equipment lists: standard templates and the equipment list templates
                    // (of the asked list type, where one is given).
                    default:
                        return standard.Or(equipment);
                }
            }
        }

        private IList<RoomTemplate> SearchFunction(SortDescriptionCollection sortDescription, DbFilter filter)
        {
            var typeFilter = filter == null ? TemplateFilter : filter.And(TemplateFilter);
            if (!SearchQuery.IsNullOrEmpty())
            {
                typeFilter = typeFilter.And(DbFilter.For<RoomTemplate>(f => f.Where(t => t.Name).Contains(SearchQuery)
                    .Or(t => t.RoomFunctionNumber).Contains(SearchQuery)));
            }
            return builderFactory.Value.Get<RoomTemplate>().Filter(typeFilter).Get().ToList();
        }

        private void BuildList()
        {
            var listParameters = new ListParameters<RoomTemplate>(builderFactory.Value)
                .SortBy(roomTemplate => roomTemplate.RoomFunctionNumber)
                .DefaultColumns(columnBuilder =>
                {
                    columnBuilder.SetDefaultColumn(roomTemplate => roomTemplate.RoomFunctionNumber);
                    columnBuilder.SetDefaultColumn(roomTemplate => roomTemplate.Name);
                });

            RoomTemplateList = new PreloadedItemsListViewModel<RoomTemplate>(SearchFunction, listParameters, DialogOptions.Multiselect,
                columnBuilderFactory, itemPropertyMapperFactory, listExporter, nameof(SelectRoomTemplateViewModel));
            RoomTemplateList.SelectionChanged += list => OkCommand.RaiseCanExecuteChanged();
            RoomTemplateList.OnDoubleClickEvent += items => OkCommand.Execute(null);
            RoomTemplateList.UpdateFromSource();
            OkCommand.RaiseCanExecuteChanged();
        }

        private bool CanOk(object param) => SelectedRoomTemplate != null;

        private void OnOk(object param)
        {
            DialogResult = true;
            Close();
        }

        private void OnCancel(object param)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// The dialog's request: the kind of templates shown, several or one picked, and for
        /// equipment list templates the list type.
        /// </summary>
        public class Options
        {
            public ShowType Show { get; set; } = ShowType.All;

            public bool Multiselect { get; set; }

            private EquipmentListType equipmentListType;

            internal Action Changed;

            /// <summary>
            /// The list type of equipment list templates; set after the options (CommonRoomTemplateDialogs),
            /// so the list is read again.
            /// </summary>
            public EquipmentListType EquipmentListType
            {
                get => equipmentListType;
                set
                {
                    equipmentListType = value;
                    Changed?.Invoke();
                }
            }
        }
    }
}
