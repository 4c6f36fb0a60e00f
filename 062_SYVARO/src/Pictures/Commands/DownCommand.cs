/*
 * Moves the selected picture one place later in its article's ordering. CanExecute loads the
 * article's pictures unsorted and allows the move unless the selected picture is already the last
 * one. Execute reloads the list with an ImageSorter, which may first renumber and save the
 * positions of the article's own pictures. It then finds the selected picture's index and has
 * MoveDownService swap it with the next picture and save both positions. An Edit event for both
 * pictures follows.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Notification;
using Domain;
using SYVARO.Pictures.Models;
using SYVARO.Pictures.Services;
using Language = Torvoza.Galtenix.Language.Language;

namespace SYVARO.Pictures.Commands
{
    public class DownCommand : MidafenCommand
    {
        private readonly IUserPermission userPermission;
        private readonly string title;

        public DownCommand(Mediator scope, IUserPermission userPermission) : base(scope)
        {
            this.userPermission = userPermission;
            title = Language.GetLang("LANG_DOWN");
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
            var picturesForCurrentArticle = Scope.For<PictureInfo>().Selection.Get().ToList();
            if (!picturesForCurrentArticle.Any())
            {
                return false;
            }

            var currentArticle = Scope.For<Article>().Selection.Get().FirstOrDefault();
            if (currentArticle == null || currentArticle.IsReadOnly)
            {
                return false;
            }

            // Loaded without a sorter, so no positions are rewritten just to evaluate CanExecute.
            // Parent pictures sort first, so the last entry is an own picture whenever the article
            // has any.
            var lastArticleImage = new ArticlePictureLoader(currentArticle.Id, null).GetPictures().LastOrDefault();

            if (lastArticleImage == null)
            {
                return false;
            }

            // Only the first selected picture is compared, by Id, with the last loaded picture.
            var currentPicture = picturesForCurrentArticle.First();
            return picturesForCurrentArticle.Any()
                && lastArticleImage.Id != currentPicture.Id;
        }

        public override void Execute(object parameter)
        {
            var selected = Scope.For<PictureInfo>().Selection.Get().FirstOrDefault();
            if (selected == null)
            {
                return;
            }

            // Reloading through ImageSorter renumbers the article's own pictures to 1..n, as far
            // as the user's rights permit, before the swap.
            var picturesForCurrentArticle = 
                new ArticlePictureLoader(
                    Scope.For<Article>().Selection.Get().First().Id, 
                    new ImageSorter(userPermission)).GetPictures();
            var selectionIndex = picturesForCurrentArticle.IndexOf(selected);
            // Stops when there is no next picture to swap with.
            if (IndexOutOfRange(selectionIndex, picturesForCurrentArticle))
            {
                return;
            }
            var newNeighbor = picturesForCurrentArticle[selectionIndex + 1];

            new MoveDownService(picturesForCurrentArticle, selected).MoveDown();
            // Both swapped pictures are announced, since both positions changed.
            Scope.For<PictureInfo>().Edit.Fire(new[] {selected, newNeighbor});
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>()
            {
                new HasAtLeastWriteEquipmentPermission(userPermission),
            };
        }


        /// <summary>
        /// True when selectionIndex + 1 is past the last index. With 3 pictures, index 2 gives 3
        /// &gt; 2 and stops; index 1 gives 2 &gt; 2, which is false, so the neighbor is at index 2.
        /// </summary>
        private static bool IndexOutOfRange(int selectionIndex, ICollection<PictureInfo> picturesForCurrentArticle)
        {
            return selectionIndex + 1 > picturesForCurrentArticle.Count - 1;
        }
    }
}
