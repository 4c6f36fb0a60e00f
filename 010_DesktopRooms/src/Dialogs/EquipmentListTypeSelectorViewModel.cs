/*
 * Backs a picker of equipment list types. It offers the types the equipment list service finds
 * applicable to the given responsibility codes and preselects the one named in a stored
 * preference, or else the first. TypeChanged fires whenever a non-null type is selected, and on
 * unload the selection's name is saved as a user project preference.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.Services.EquipmentLists;
using Frontend.WPF.ViewModel;
using Infrastructure.Preferences;
using Infrastructure.Notification;
using System.Windows;
using Infrastructure.Extensions;
using IItemCache = Domain.Services.IItemCache;

namespace Desktop.Rooms.Dialogs
{
    public class EquipmentListTypeSelectorViewModel : ViewModelBase<EquipmentListTypeSelectorView>
    {
        private const string LastSelectedEquipmentListTypeNameConfig = "LastSelectedEquipmentList";
        private readonly IUserPreferenceService preferenceService;
        private EquipmentListType selectedEquipmentListType;

        public WeakEvent<EquipmentListType> TypeChanged { get; set; } = new WeakEvent<EquipmentListType>();

        public EquipmentListTypeSelectorViewModel(EquipmentListTypeSelectorView view, IEnumerable<Responsibility> responsibilities, IItemCache cache, IUserPreferenceService preferenceService, IEquipmentListService equipmentListService) : base(view)
        {
            {
                this.preferenceService = preferenceService;
                View.Unloaded += View_Unloaded;
                EquipmentListTypes = equipmentListService.FilterApplicableEquipmentListTypes(cache.Items<EquipmentListType>(), responsibilities.Select(r => r.Code)).AsList();

                var lastSelectedEquipmentListTypeName = preferenceService.GetPreferenceValue(LastSelectedEquipmentListTypeNameConfig);

                // Matching is by Name: with stored "B" among A, B, C, B is preselected, and a name
                // matching none selects A.
                var defaultListType = EquipmentListTypes.Where(x => x.Name == lastSelectedEquipmentListTypeName).FirstOrDefault() ??
                                      EquipmentListTypes.FirstOrDefault();

                // This assignment goes through the setter, so TypeChanged already fires here.
                // Handlers attached after construction miss it and must read
                // SelectedEquipmentListType. With no applicable types the value is null and
                // nothing fires.
                SelectedEquipmentListType = defaultListType;
            }
        }

        public IList<EquipmentListType> EquipmentListTypes { get; }

        public EquipmentListType SelectedEquipmentListType
        {
            get { return selectedEquipmentListType; }
            set
            {
                this.selectedEquipmentListType = value;
                Notify(() => SelectedEquipmentListType);
                // Setting null still raises the property notification but does not fire
                // TypeChanged.
                if (value != null)
                    TypeChanged.Fire(value);
            }
        }

        private void View_Unloaded(object sender, RoutedEventArgs e)
        {
            if (SelectedEquipmentListType != null)
                preferenceService.SetUserProjectPreferenceValue(LastSelectedEquipmentListTypeNameConfig, SelectedEquipmentListType.Name);
        }
    }
}
