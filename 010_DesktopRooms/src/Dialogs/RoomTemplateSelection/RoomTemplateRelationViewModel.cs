using System.Collections.Generic;
using System.Linq;
using Domain;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using IItemCache = Domain.Services.IItemCache;

namespace Desktop.Rooms.Dialogs
{
    /// <summary>
    /// Asks, after a standard template was picked for rooms, what the rooms take from it: its name,
    /// its programmed area, its data sheet and which of its equipment lists. Name, area and sheet
    /// need room rights above read-only, the lists equipment rights above read-only; what the user
    /// may not change stays unticked and disabled.
    /// </summary>
    public class RoomTemplateRelationViewModel : ViewModelBase
    {
        private readonly IItemCache itemCache;
        private readonly IUserPermission userPermission;
        private IList<EquipmentListTypeRow> equipmentListTypes;

        public RoomTemplateRelationViewModel(IItemCache itemCache, IUserPermission userPermission)
        {
            this.itemCache = itemCache;
            this.userPermission = userPermission;
            CopyRDS = CoreValuesAreEnabled;
            OkCommand = new DelegateCommand(OnOk);
            CancelCommand = new DelegateCommand(OnCancel);
        }

        /// <summary>
        /// The template the rooms are switched to.
        /// </summary>
        public RelationOptions DialogOptions { get; } = new RelationOptions();

        public string TemplateName => DialogOptions.RoomTemplate?.Name ?? string.Empty;

        public bool CoreValuesAreEnabled => userPermission.RoomRights.HasAtLeast(PermissionLevel.Limited);

        public bool EquipmentListsAreEnabled => userPermission.EquipmentRights.HasAtLeast(PermissionLevel.Limited);

        public bool CopyName { get; set; }

        public bool CopyArea { get; set; }

        public bool CopyRDS { get; set; }

        /// <summary>
        /// One row per equipment list type of the project, ticked where the user may create lists.
        /// </summary>
        public IList<EquipmentListTypeRow> EquipmentListTypes =>
            equipmentListTypes ?? (equipmentListTypes = itemCache.Items<EquipmentListType>()
                .OrderBy(type => type.Position)
                .Select(type => new EquipmentListTypeRow(type, EquipmentListsAreEnabled))
                .ToList());

        public DelegateCommand OkCommand { get; }

        public DelegateCommand CancelCommand { get; }

        private void OnOk(object param)
        {
            // What the user may not change is never copied, whatever its box says.
            CopyName &= CoreValuesAreEnabled;
            CopyArea &= CoreValuesAreEnabled;
            CopyRDS &= CoreValuesAreEnabled;
            DialogResult = true;
            Close();
        }

        private void OnCancel(object param)
        {
            DialogResult = false;
            Close();
        }

        public class RelationOptions
        {
            public RoomTemplate RoomTemplate { get; set; }
        }

        /// <summary>
        /// An equipment list type and whether its list is taken from the template.
        /// </summary>
        public class EquipmentListTypeRow
        {
            public EquipmentListTypeRow(EquipmentListType equipmentListType, bool isEnabled)
            {
                EquipmentListType = equipmentListType;
                IsEnabled = isEnabled;
                Checked = isEnabled;
            }

            public EquipmentListType EquipmentListType { get; }

            public string Name => EquipmentListType.Name;

            public bool IsEnabled { get; }

            public bool Checked { get; set; }
        }
    }
}
