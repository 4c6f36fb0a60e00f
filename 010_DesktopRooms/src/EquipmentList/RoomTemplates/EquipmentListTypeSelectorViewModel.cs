/*
 * Wraps one equipment list type of a room template in a view that is built on first use. The first
 * Load resolves the list view model for the type, picks the finishes view or the plain equipment
 * list view, and binds that view as Content. Later calls only reload data when the template
 * changes. Save and HasChanges pass through to the resolved view model.
 */
using Desktop.Common.Configuration;
using Desktop.Rooms.EquipmentList.Finishes;
using Desktop.Rooms.EquipmentList.Shared;
using Domain;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.PropertyChanged;
using Frontend.WPF.View;

namespace Desktop.Rooms.EquipmentList.RoomTemplates {
    public class EquipmentListTypeSelectorViewModel : PropertyChangedImpl {
        private readonly IItemResolver<RoomTemplateEquipmentListViewModel, EquipmentListType> resolver;

        public EquipmentListTypeSelectorViewModel(Mediator scope, EquipmentListType equipmentListType, IItemResolver<RoomTemplateEquipmentListViewModel, EquipmentListType> resolver) {
            this.resolver = resolver;
            Scope = scope;
            EquipmentListType = equipmentListType;
        }

        #region props
        public RoomTemplateEquipmentListViewModel EquipmentListViewModel { get; private set; }
        public EquipmentListType EquipmentListType { get; set; }
        private IView content;
        public IView Content {
            get { return content; }
            private set {
                content = value;
                Notify(() => Content);
            }
        }

        protected Mediator Scope { get; set; }
        #endregion props

        public void Load(RoomTemplate room) {
            if (EquipmentListViewModel == null) {
                // The resolver is asked only once per selector, so every later Load reuses the
                // same list view model and view.
                EquipmentListViewModel = resolver.Get(EquipmentListType);
                 IView equipmentListView = EquipmentListType.IsFinishesType
                  ? (IView)new FinishesEquipmentListView()
                  : new EquipmentListView();
                 equipmentListView.DataContext = EquipmentListViewModel;
                 // The Content setter raises a change notification, so a bound host swaps in the
                 // new view as soon as it is built.
                 Content = equipmentListView;
            }
           
            // Reloads only when the template's Id differs from the Id of the room already loaded,
            // so selecting the same template again keeps its current rows and any unsaved edits.
            if (room.Id != EquipmentListViewModel.Room?.Id)
                EquipmentListViewModel.Load(room, EquipmentListType);

            // Focus is set on every call, including calls where nothing was reloaded.
            Scope.Focus.Set(typeof(EquipmentListViewModelBase<,>), typeof(Domain.Occurrence));
        }

        public void Save() {
            // Before the first Load the view model is null, so this call throws; HasChanges checks
            // for that case and returns false instead.
            EquipmentListViewModel.Save();
        }

        public bool HasChanges() {
            return EquipmentListViewModel != null && EquipmentListViewModel.HasChanges();
        }
    }
}
