/*
 * Holds the options for one sync run as public fields: the owning view model, boolean switches,
 * the target phase and the attribute configuration. The constructor sets only the view model, so
 * the other fields stay false or null until assigned.
 */
using Autodesk.Revit.DB;
using Integration.Concepts;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class SyncConfig
    {
        public SyncViewModel ViewModel;

        public bool  AddGaltenixRoomToSchedule;
        public bool  ContinueIfManyRooms;
        public bool  DeletePictures;
        public bool  GenerateKeyPlanView;
        public bool  GenerateDetailCeilingPlanView;
        public bool  DoNotDeleteViews;
        public bool  RemoveUnlinkedRevitRooms;
        public bool  UpdateRoom;
        public bool  UploadPictures;
        public bool  ClearGaltenixValues;
        public bool  ClearRevitValues;
        public Phase CurrentPhase;

        public IAttributeConfigurationExtended AttributeConfiguration;

        public SyncConfig(SyncViewModel viewModel)
        {
            ViewModel = viewModel;
        }
    }
}
