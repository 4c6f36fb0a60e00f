/*
 * Adapts the image view model to the room dialog's tab contract, under the pictures header and the
 * Images tab type. Images are loaded on load or selection and unloaded on unload or deselection.
 */
using Desktop.Common.Events;
using Desktop.Common.Images.ViewModels;
using Domain;
using Languages;

namespace Desktop.Rooms.RoomDialog
{
    public class ImagesTabWrapper : TabWrapperBase<ImageTabViewModel>
    {
        public ImagesTabWrapper(ImageTabViewModel vm) 
            : base(Language.GetLang("LANG_PICTURES"), RoomDialogTabType.Images, vm)
        {
        }

        public override void Save()
        {
        }

        public override bool HasChanges()
        {
            // Always false, matching the empty Save: nothing here is held back for saving.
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
