/*
 * A modal variant of the room-linking view model keeps the IRevitCommandData it was created with
 * and calls the base link, unlink and refresh methods on it directly, with no queued tasks or
 * transaction of its own. Linking and unlinking close the window first and then set DialogResult,
 * true after linking and false after unlinking, so the caller reads the outcome from the dialog
 * result.
 */
using Autodesk.Revit.DB;
using Domain;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Languages;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class LinkNewRoomViewModel : RevitLinkRoomViewModelBase
    {
        /// <summary>
        /// Every operation uses this one document for the dialog's lifetime, whereas the
        /// existing-room view model rereads the active document for each task.
        /// </summary>
        protected IRevitCommandData data;

        public LinkNewRoomViewModel(Mediator scope, IRevitCommandData data, IInjectionFactory<Frontend.Controls.WPF.GridListView.Builders.IColumnBuilder<Room>> roomColumnBuilderFactory, IInjectionFactory<Frontend.Controls.WPF.GridListView.Builders.IColumnBuilder<RoomTemplate>> roomTemplateColumnBuilderFactory, SpatialElement room)
            : base(scope, roomColumnBuilderFactory, roomTemplateColumnBuilderFactory)
        {
            this.data = data;

            SetCurrentSelectedRevitRoom(data, room);

            SelectAttributeConfigurationCommand = new DelegateCommand(o => SelectAttributeConfiguration(new RevitIdlingCommandData(data.Document)));
            ViewModelCloseCommand = new DelegateCommand(o => Cancel());
        }

        protected override void LinkRoom(bool newGaltenixItem)
        {
            Close();
            // Passes true as the first flag, where LinkExistingRoomViewModel passes false.
            LinkRoom(true, newGaltenixItem, data);
            DialogResult = true;
        }

        protected override void UnlinkRoom(object o)
        {
            Close();
            UnlinkRoom(data);
            DialogResult = false;
        }
        protected override void RefreshCurrentList()
        {
            RefreshCurrentList(data);
            OnPropertyChanged("AttributeConfigurationName");
            OnPropertyChanged("SelectedTab");
        }

        /// <summary>
        /// Reports false only when a Revit element is known but no room is linked: a room opened
        /// with an element id and never linked returns false, while an already linked room returns
        /// true.
        /// </summary>
        private void Cancel()
        {
            if (CurrentLinkedRoom == null && CurrentRevitElementId != null)
                DialogResult = false;
            else
                DialogResult = true;

            Close();
        }
    }
}
