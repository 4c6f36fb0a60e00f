/*
 * Rotates the selected picture a quarter turn and stores the result. CanExecute uses the same
 * rules as deleting: a writable first article and a selection without read-only pictures. Execute
 * skips pictures whose data is not loaded or is flagged with an error. Otherwise it rotates the
 * bytes in memory with PictureRotator, writes them to the image column with PictureDataSaver and
 * fires an Edit event for the picture.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Notification;
using Domain;
using Torvoza.Galtenix.Language;
using SYVARO.Pictures.Models;
using SYVARO.Pictures.Services;

namespace SYVARO.Pictures.Commands
{
    public class RotateCommand : MidafenCommand
    {
        private readonly IUserPermission userPermission;
        private readonly string title;

        public RotateCommand(Mediator scope, IUserPermission userPermission) : base(scope)
        {
            this.userPermission = userPermission;
            title = Language.GetLang("LANG_ROTATE");
        }
        
        public override string Title
        {
            get
            {
                return title;
            }
        }

        public override bool CanExecute(object parameter)
        {
            var articles = Scope.For<Article>().Selection.Get();
            if (!articles.Any())
            {
                return false;
            }

            if (articles.First().IsReadOnly)
            {
                return false;
            }

            var pictures = Scope.For<PictureInfo>().Selection.Get();

            if (pictures.Any())
            {
                // Any read-only picture in the selection disables rotation.
                return pictures.All(picture => !(picture.Readonly));
            }

            return false;
        }

        public override void Execute(object parameter)
        {
            var pictureToRotate = Scope.For<PictureInfo>().Selection.Get().FirstOrDefault();
            if (pictureToRotate == null)
            {
                return;
            }

            // Picture is null until its data has been loaded, and HasError marks data that could
            // not be opened; either case leaves nothing to rotate.
            if (pictureToRotate.Picture == null || pictureToRotate.Picture.HasError)
            {
                return;
            }

            // Rotation changes only the in-memory data, and Save then writes those bytes, so the
            // two calls must stay in this order.
            new PictureRotator(pictureToRotate).Rotate();
            new PictureDataSaver(pictureToRotate).Save();
            Scope.For<PictureInfo>().Edit.Fire(new[] { pictureToRotate });
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>()
            {
                new HasAtLeastWriteEquipmentPermission(userPermission),
            };
        }
    }
}
