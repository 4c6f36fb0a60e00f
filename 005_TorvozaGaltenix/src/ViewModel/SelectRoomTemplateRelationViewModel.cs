/*
 * Dialog logic that applies one chosen standard room template to one or more rooms. On
 * construction it loads the templates and builds a checkable relation view model for RFP, for room
 * surface treatment and for each equipment list type. Each one is enabled according to the user's
 * rights and the number of rooms still lacking that kind of template. The OK command is enabled
 * once a template is selected. It creates the missing standard links for the checked categories,
 * optionally copies the template's name and programmed area, then closes with a true dialog
 * result.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using Frontend.Infrastructure.Commands;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.View;
using Vo.Library;

using Frontend.WPF.ViewModel;

namespace Torvoza.Galtenix.ViewModel
{
    using Language = Torvoza.Galtenix.Language.Language;
    /// <summary>
    /// Class that connects the presentation layer with the logic layer.
    /// </summary>
    public class SelectRoomTemplateRelationViewModel : ViewModelBase<SelectRoomTemplateRelationWindow>
    {
        private readonly Project project;
        private readonly IList<AbstractRoom> rooms;
        private IList<StandardRoom> roomTemplates;
        private StandardRoom selectedRoomTemplate;

        private readonly IList<RoomTemplateRelationViewModel> equipmentLists = new List<RoomTemplateRelationViewModel>();
        /// <summary>
        /// Each equipment list view model is kept in order for display and also keyed by its
        /// EquipmentListType Id for lookup when applying the template. Add throws on a duplicate
        /// Id.
        /// </summary>
        private readonly Dictionary<int, RoomTemplateRelationViewModel> equipmentListMap = new Dictionary<int, RoomTemplateRelationViewModel>();

        public SelectRoomTemplateRelationViewModel(SelectRoomTemplateRelationWindow view, Project project, AbstractRoom room)
            : base(view)
        {
            this.project = project;
            // A single room is wrapped in a list so both constructors share the same counting and
            // creation code.
            rooms = new List<AbstractRoom>() {room};

            ConfigureRoomTemplateRelationViewModels();

            OkCommand = new DelegateCommand(CreateStandardAll, CanCreateRelations);
        }

        public SelectRoomTemplateRelationViewModel(SelectRoomTemplateRelationWindow view, Project project, List<AbstractRoom> rooms)
            : base(view)
        {
            this.project = project;
            this.rooms = rooms;

            ConfigureRoomTemplateRelationViewModels();

            OkCommand = new DelegateCommand(CreateStandardAll, CanCreateRelations);
        }

        #region Properties

        #region UI

        public bool CopyName { get; set; }

        public bool CopyProgrammedArea { get; set; }

        public bool CoreValuesAreEnabled { get; private set; }

        public IList<RoomTemplateRelationViewModel> EquipmentLists
        {
            get { return equipmentLists; }
        }

        public IEnumerable<RoomTemplateRelationControl> EquipmentListViews
        {
            get { return equipmentLists.Select(x => x.View); }
        }

        public RoomTemplateRelationViewModel Finishes { get; private set; }

        public string Name
        {
            get
            {
                if (selectedRoomTemplate == null)
                {
                    return string.Empty;
                }

                return selectedRoomTemplate.Name;
            }
        }

        public DelegateCommand OkCommand { get; private set; }

        public double ProgrammedArea
        {
            get
            {
                if (selectedRoomTemplate == null)
                {
                    return 0;
                }

                return selectedRoomTemplate.ProgrammedSqmAsDouble;
            }
        }

        public RoomTemplateRelationViewModel RDS { get; private set; }

        public IList<StandardRoom> RoomTemplates
        {
            get { return roomTemplates; }
        }

        public StandardRoom SelectedRoomTemplate
        {
            get { return selectedRoomTemplate; }
            set
            {
                // Re-assigning the same instance does nothing. Otherwise Name and ProgrammedArea
                // are re-announced because they derive from the selection, and the OK command
                // re-checks CanCreateRelations.
                if (selectedRoomTemplate == value)
                {
                    return;
                }

                selectedRoomTemplate = value;

                OnPropertyChanged("SelectedRoomTemplate");
                OnPropertyChanged("Name");
                OnPropertyChanged("ProgrammedArea");

                OkCommand.RaiseCanExecuteChanged();
            }
        }

        #endregion

        #endregion

        #region Private Methods

        private bool CanCreateRelations(object param)
        {
            return SelectedRoomTemplate != null;
        }

        private void ConfigureRoomTemplateRelationViewModels()
        {
            LoadRoomTemplates();

            // RoomRights above 2 disables the core-value options; at 2 or below they are enabled
            // and both copy options start off.
            if ((int)project.User.RoomRights > 2)
            {
                CoreValuesAreEnabled = false;
            }
            else
            {
                CoreValuesAreEnabled = true;
                CopyName = false;
                CopyProgrammedArea = false;
            }

            int count = rooms.Count;

            if ((int)project.User.RoomRights > 2)
            {
                // Above 2 the RFP entry gets both flags false and a zero create count. RDS is
                // assigned in every branch, unlike Finishes.
                RDS = new RoomTemplateRelationViewModel(new RoomTemplateRelationControl(), Language.GetLang("LANG_RFP"), false, false, 0, count);
            }
            else
            {
                // With three rooms of which two have RFPType NONE, the entry gets flags true and
                // counts 2 and 3. If no room lacks an RFP, it is built as in the restricted case.
                int rdsToCreateCount = CountRdsToCreate();
                if (rdsToCreateCount == 0)
                {
                    RDS = new RoomTemplateRelationViewModel(new RoomTemplateRelationControl(), Language.GetLang("LANG_RFP"), false, false, 0, count);
                }
                else
                {
                    RDS = new RoomTemplateRelationViewModel(new RoomTemplateRelationControl(), Language.GetLang("LANG_RFP"), true, true, rdsToCreateCount, count);
                }
            }

            // When RoomSurfaceTreatmentRights equals 4, no Finishes entry is built and Finishes
            // stays null, which CreateStandardAll checks before reading it.
            if ((int)project.User.RoomSurfaceTreatmentRights != 4)
            {
                if ((int)project.User.RoomSurfaceTreatmentRights > 2)
                {
                    Finishes = new RoomTemplateRelationViewModel(new RoomTemplateRelationControl(), Language.GetLang("LANG_RST"), false, false, 0, count);
                }
                else
                {
                    int finishesToCreate = CountFinishesToCreate();
                    if (finishesToCreate == 0)
                    {
                        Finishes = new RoomTemplateRelationViewModel(new RoomTemplateRelationControl(), Language.GetLang("LANG_RST"), false, false, 0, count);
                    }
                    else
                    {
                        Finishes = new RoomTemplateRelationViewModel(new RoomTemplateRelationControl(), Language.GetLang("LANG_RST"), true, true, finishesToCreate, count);
                    }
                }
            }

            IList<Domain.EquipmentListType> equipmentListTypes = project.RoomPreferencesManager.EquipmentListTypes;
            foreach (Domain.EquipmentListType equipmentListType in equipmentListTypes)
            {
                // Same rule per equipment list type, using EquipmentRights and the count of rooms
                // whose EquipmentTypeFor that type is NONE.
                RoomTemplateRelationViewModel equipmentListToLoad;
                if ((int)project.User.EquipmentRights > 2)
                {
                    equipmentListToLoad = new RoomTemplateRelationViewModel(new RoomTemplateRelationControl(), equipmentListType.Name, false, false, 0, count);
                }
                else
                {
                    int existingEquipmentCount = CountEquipmentToCreate(equipmentListType);
                    if (existingEquipmentCount == 0)
                    {
                        equipmentListToLoad = new RoomTemplateRelationViewModel(new RoomTemplateRelationControl(), equipmentListType.Name, false, false, 0, count);
                    }
                    else
                    {
                        equipmentListToLoad = new RoomTemplateRelationViewModel(new RoomTemplateRelationControl(), equipmentListType.Name, true, true, existingEquipmentCount, count);
                    }
                }

                equipmentLists.Add(equipmentListToLoad);
                equipmentListMap.Add(equipmentListType.Id, equipmentListToLoad);
            }
        }

        /// <summary>
        /// Counts the rooms that have no template of this kind yet; CreateStandardAll creates links
        /// only for such rooms.
        /// </summary>
        private int CountEquipmentToCreate(Domain.EquipmentListType type)
        {
            return rooms.Count(abstractRoom => abstractRoom.EquipmentTypeFor(type) == Constants.TEMPLATE_TYPE.NONE);
        }

        private int CountFinishesToCreate()
        {
            return rooms.Count(abstractRoom => abstractRoom.RoomSurfaceTreatmentType == Constants.TEMPLATE_TYPE.NONE);
        }

        private int CountRdsToCreate()
        {
            return rooms.Count(abstractRoom => abstractRoom.RFPType == Constants.TEMPLATE_TYPE.NONE);
        }

        private void CreateStandardAll(object param)
        {
            // OkCommand only runs when CanCreateRelations saw a selected template, so the ID is
            // read without a null check.
            int tempNo = selectedRoomTemplate.ID;
            IList<Domain.EquipmentListType> roomPreferenceManagerEquipmentListTypes = project.RoomPreferencesManager.EquipmentListTypes;
            foreach (AbstractRoom abstractRoom in rooms)
            {
                // Every room must be a Room. Any other AbstractRoom makes this cast throw and
                // stops the loop part-way, with earlier rooms already changed.
                var room = (Room) abstractRoom;
                // Rooms that already have a template of a kind are left as they are, even when
                // that kind is checked.
                if (RDS.IsChecked && abstractRoom.RFPType == Constants.TEMPLATE_TYPE.NONE)
                {
                    room.CreateStandardRFP(tempNo);
                }

                if ((Finishes != null) && Finishes.IsChecked && abstractRoom.RoomSurfaceTreatmentType == Constants.TEMPLATE_TYPE.NONE)
                {
                    room.CreateStandardRoomSurfaceTreatment(tempNo);
                }

                foreach (Domain.EquipmentListType equipmentListType in roomPreferenceManagerEquipmentListTypes)
                {
                    // Indexing the map assumes the preference manager returns the same type Ids as
                    // at construction; an Id added since then throws KeyNotFoundException.
                    if (equipmentListMap[equipmentListType.Id].IsChecked && abstractRoom.EquipmentTypeFor(equipmentListType) == Constants.TEMPLATE_TYPE.NONE)
                    {
                        room.CreateStandardEquipment(tempNo, equipmentListType);
                    }
                }

                if (CopyName)
                {
                    room.Name = Name;
                }

                if (CopyProgrammedArea)
                {
                    room.ProgrammedSqmAsDouble = ProgrammedArea;
                }

                // One Save per room covers both copied values.
                if (CopyName || CopyProgrammedArea)
                {
                    room.Save();
                }
            }

            // DialogResult is set before Close so the opener can see that templates were applied.
            DialogResult = true;
            Close();
        }

        private void LoadRoomTemplates()
        {
            // The list is recreated on each load; if the query fails it stays empty and no
            // templates are offered.
            roomTemplates = new List<StandardRoom>();

            // Only rows whose template_type is NULL are offered, ordered by room_func_no.
            string query = "SELECT * FROM standard_room WHERE template_type IS NULL ORDER BY room_func_no";
            var instance = new SQLQuery(project.Connection, query, new Vulcan.__Array());
            if (instance.Success)
            {
                while (!instance.EOF)
                {
                    var item = new StandardRoom(instance, project);
                    roomTemplates.Add(item);

                    // Skip(1) advances to the next row; without it the loop would never reach EOF.
                    instance.Skip(1);
                }
            }

            // Closed whether or not the query succeeded.
            instance.Close();
        }

        #endregion
    }
}
