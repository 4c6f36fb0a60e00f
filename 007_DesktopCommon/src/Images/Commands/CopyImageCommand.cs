/*
 * Copies the single selected image to the clipboard as a bitmap, converted from its stored bytes.
 * The command is available whenever exactly one image is selected and needs no permission.
 */
using System;
using System.Linq;
using System.Windows;
using Frontend.Infrastructure.Images;
using Frontend.Infrastructure.Notification;
using Desktop.Common.Commands;
using Domain;
using Languages;

namespace Desktop.Common.Images.Commands
{
    public class CopyImageCommand : DesktopCommand
    {
        public CopyImageCommand(Mediator scope) : base(scope)
        {
            Title = Language.GetLang("LANG_COPY");
            this.RefreshCanExecuteWhenSelectionChange<Image>();
        }

        public override string Title { get; }

        protected override bool CanExecuteCore(object parameter)
        {
            // Enabled only for exactly one selected image, and re-evaluated on every Image
            // selection change.
            return Scope.For<Image>().Selection.Get().Count == 1;
        }

        protected override void ExecuteCore(object parameter)
        {
            var selectedImage = Scope.For<Image>().Selection.Get().FirstOrDefault();
            // The selection can change between CanExecute and Execute, so an empty selection is
            // checked again here.
            if (selectedImage == null)
                return;

            try
            {
                Clipboard.SetImage(new ImageConverter().ToBitmapImage(selectedImage.Data));
            }
            catch (NotSupportedException)
            {
                // Could be invalid image data, but we can't screw up the rest of the application
            }
        }

        protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // No minimum permission check applies, since copying does not change stored data.
            return EmptyPermissionChecks;
        }
    }
}
