/*
 * Holds the options for one sync run as public fields, next to the SyncViewModel passed to the
 * constructor. Every flag starts false, and CurrentPhase and AttributeConfiguration stay null
 * until a caller assigns them.
 */
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class SyncConfig
    {
        public SyncViewModel ViewModel = null;

        public bool AddGaltenixRoomToSchedule = false;
        public bool ContinueIfManyRooms = false;
        public bool DeletePictures = false;
        public bool GenerateKeyPlanView = false;
		public bool GenerateDetailCeilingPlanView = false;
        public bool DoNotDeleteViews = false;
        public bool RemoveUnlinkedRevitRooms = false;
        public bool UpdateRoom = false;
        public bool UploadPictures = false;
        public bool ClearGaltenixValues = false;
        public bool ClearRevitValues = false;
        public Phase CurrentPhase = null;

        public Integration.Concepts.IAttributeConfigurationExtended AttributeConfiguration;

        /// <summary>
        /// Sets only ViewModel; every other field keeps its default.
        /// </summary>
        public SyncConfig(SyncViewModel viewModel)
        {
            this.ViewModel = viewModel;
        }
    }
}
