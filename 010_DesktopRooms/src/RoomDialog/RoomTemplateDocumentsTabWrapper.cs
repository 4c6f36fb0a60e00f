using Desktop.Common.Events;
using Desktop.Common.MainViews;
using Domain;
using Languages;

namespace Desktop.Rooms.RoomDialog
{
    /// <summary>
    /// TabWrapper for Documents used in RoomTemplateDialog
    /// </summary>
    public class RoomTemplateDocumentsTabWrapper : TabWrapperBase<RoomTemplateDocumentTabViewModel>
    {
        /// <summary>
        /// Documents tab for the room template dialog. File changes go through the toolbar
        /// commands, so the tab itself holds nothing to save.
        /// </summary>
        public RoomTemplateDocumentsTabWrapper(RoomTemplateDocumentTabViewModel vm)
            : base(Language.GetLang("LANG_DOCUMENTS"), RoomDialogTabType.Documents, vm)
        {
        }

        public override void Save()
        {
            // do nothing
        }

        /// <summary>
        /// Tell if there are pending unsaved changes
        /// </summary>
        public override bool HasChanges()
        {
            return false;
        }

        /// <summary>
        /// The room argument is ignored, and the view model loads from the shared scope.
        /// </summary>
        protected override void OnLoad(AbstractRoom room)
        {
            this.InternalViewModel.Load();
        }

        protected override void OnUnload()
        {
            this.InternalViewModel.Unload();
        }
    }
}
