/*
 * Copies the first selected picture's image to the system clipboard. The command is enabled
 * whenever any picture is selected, and it requires no minimum permissions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Torvoza.Galtenix.Language;
using SYVARO.Pictures.Models;


namespace SYVARO.Pictures.Commands
{
    public class CopyCommand : MidafenCommand
    {
        public CopyCommand(Mediator scope) : base(scope)
        {
            Title = Language.GetLang("LANG_COPY");
        }

        public override string Title { get; }

        public override bool CanExecute(object parameter)
        {
            // Any picture selection enables it; there are no article or read-only checks.
            return Scope.For<PictureInfo>().Selection.Get().Any();
        }

        public override void Execute(object parameter)
        {
            var picture = Scope.For<PictureInfo>().Selection.Get().FirstOrDefault();
            if (picture == null)
            {
                return;
            }
            var image = picture.Picture.Image;

            try
            {
                // Only the first selected picture is copied. A NotSupportedException from the
                // clipboard call is caught, so the command ends without raising it.
                Clipboard.SetImage(image);
            }
            catch (NotSupportedException)
            {
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // An empty list means no permission check limits this command.
            return new List<IStaticPermissionCheck>();
        }
    }
}
