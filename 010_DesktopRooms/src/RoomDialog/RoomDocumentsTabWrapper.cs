/*
 * Adapts the room document view model to the tab contract under the documents header and the
 * Documents tab type. It is loaded on load or selection and unloaded on unload or deselection, so
 * each selection builds a fresh file panel.
 */
using Domain;
using Languages;

namespace Desktop.Rooms.RoomDialog
{
    public class RoomDocumentsTabWrapper : TabWrapperBase<RoomDocumentTabViewModel>
    {
        public RoomDocumentsTabWrapper(RoomDocumentTabViewModel vm) 
            : base(Language.GetLang("LANG_DOCUMENTS"), global::Desktop.Common.Events.RoomDialogTabType.Documents, vm)
        {
        }

        public override void Save()
        {
        }

        public override bool HasChanges()
        {
            // Always false, matching the empty Save.
            return false;
        }

        protected override void OnLoad(AbstractRoom room)
        {
            InternalViewModel.Load();
        }

        protected override void OnUnload()
        {
            InternalViewModel.Unload();
        }

        protected override void OnSelect()
        {
            base.OnSelect();

            InternalViewModel.Load();
        }

        protected override void OnDeselect()
        {
            base.OnDeselect();

            InternalViewModel.Unload();
        }
    }
}
