/*
 * Moves the selected picture one place up in the picture order of the selected article and reports
 * both affected pictures as edited. It can run only when the article is writable and the first
 * selected picture is not the first non-read-only picture, and it needs at least write equipment
 * permission.
 */
using Torvoza.Galtenix.Language;
using System.Linq;
using System.Collections.Generic;
using Domain;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Notification;
using SYVARO.Pictures.Models;
using SYVARO.Pictures.Services;

namespace SYVARO.Pictures.Commands {
    public class UpCommand : MidafenCommand {
        private readonly IUserPermission userPermission;
        private readonly string title;

        public UpCommand(Mediator scope, IUserPermission userPermission) : base(scope) {
            this.userPermission = userPermission;
            title = Language.GetLang("LANG_UP");
        }

        public override string Title => title;


        public override bool CanExecute(object parameter) {
            var selectedPictures = Scope.For<PictureInfo>().Selection.Get().ToList();
            if(!selectedPictures.Any()) {
                return false;
            }

            var article = Scope.For<Article>().Selection.Get().FirstOrDefault();
            if(article == null || article.IsReadOnly) {
                return false;
            }

            // The pictures are loaded with no sorter here. For pictures [A read-only, B, C] with B
            // selected, firstPicture is B, so the command is disabled.
            var firstPicture = new ArticlePictureLoader(article.Id, null).GetPictures().FirstOrDefault(x => !x.Readonly);
            if(firstPicture == null) {
                return false;
            }

            var selectionIndex = selectedPictures.First();
            return selectedPictures.Any() && !(firstPicture.Id == selectionIndex.Id);
        }

        public override void Execute(object parameter) {
            var selectedPicture = Scope.For<PictureInfo>().Selection.Get().FirstOrDefault();
            if (selectedPicture == null)
                return;

            // Pictures are reloaded with an ImageSorter, and the selected picture is looked up in
            // this list.
            var pictureInfos = new ArticlePictureLoader(
                Scope.For<Article>().Selection.Get().First().Id,
                new ImageSorter(userPermission)).GetPictures();

            int selectionIndex = pictureInfos.IndexOf(selectedPicture);
            // IndexOf gives -1 when the picture is absent, and 0 when it is first; both make
            // selectionIndex - 1 negative and stop here.
            if (IndexOutOfRange(selectionIndex))
                return;

            // Holds the neighbour at selectionIndex - 1, which the move swaps places with and
            // which is fired as edited below.
            var below = pictureInfos[selectionIndex - 1];

            new MoveUpService(pictureInfos, selectedPicture).MoveUp();

            Scope.For<PictureInfo>().Edit.Fire(new[] {selectedPicture, below});
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() {
            return new List<IStaticPermissionCheck> {
                new HasAtLeastWriteEquipmentPermission(userPermission)
            };
        }

        private static bool IndexOutOfRange(int selectionIndex) {
            return selectionIndex - 1 < 0;
        }
    }
}
