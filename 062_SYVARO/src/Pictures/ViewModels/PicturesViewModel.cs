/*
 * Runs the pictures pane for the selected article and combines three child view models:
 * navigation, controls and the picture display. It keeps the shared pictures list and passes it,
 * together with the chosen picture, to the children. Mediator events keep the list current:
 * article selection and edits, focus changes, and picture adds, deletes and edits. A single
 * article's pictures load off the UI thread, and a request counter drops stale results. Two flags,
 * noSelection and multiSelection, pick which of four visibility regions show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Desktop.Common.Notification;
using Desktop.Common.PaneTitles;
using Desktop.Common.ViewModels;
using Domain;
using Domain.Services;
using Infrastructure.Notification;
using Torvoza.Galtenix.MVVM.Multithreading;
using SYVARO.Pictures.Models;
using SYVARO.Pictures.Services;
using SYVARO.Pictures.Views;
using Language = Torvoza.Galtenix.Language.Language;

namespace SYVARO.Pictures.ViewModels
{
    public class PicturesViewModel : BasePaneViewModel<PicturesView>
    {
        public ControlsViewModel Controls { get; }
        public PictureViewModel Picture { get; private set; }
        public BackForwardViewModel BackForward { get; private set; }

        private bool multiSelection = false;
        private bool noSelection = true;

        private IList<PictureInfo> pictures = new List<PictureInfo>();
        private int pictureLoadRequest;

        /// <summary>
        /// Visible only when one article or none is selected and the list is empty. With pictures
        /// present, SelectionVisibility takes its place, and multiSelection hides both.
        /// </summary>
        public Visibility NoSelectionVisibility
        {
            get
            {
                if (!noSelection || multiSelection)
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }

        public Visibility SelectionVisibility
        {
            get
            {
                if (noSelection || multiSelection)
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }

        public Visibility MultiSelectionVisibility
        {
            get
            {
                if (!multiSelection)
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }

        public Visibility NoMultiSelectionVisibility
        {
            get
            {
                if (multiSelection)
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }

        protected sealed override string PaneName
        {
            get { return Language.GetLang("LANG_PICTURES"); }
        }

        /// <summary>
        /// OnArticleChanged returns early while the pane is hidden, so a reload is needed when the
        /// pane becomes visible.
        /// </summary>
        public override void OnIsVisibleChanged()
        {
            if (IsPaneVisible)
            {
                OnArticleChanged(Scope.For<Article>().Selection.Get());
            }
        }

        public PicturesViewModel(Mediator scope)
            : base(new PicturesView(), scope)
        {
            View.FileDropped += OnFileDropped;

            BackForward = new BackForwardViewModel(new BackForwardView(), scope);
            BackForward.SelectionChanged += OnSelectionChanged;
            Controls = new ControlsViewModel(scope, new ControlsView());
            // Every picture and article change is routed through Scope, and Unload detaches these
            // Scope handlers in one call.
            Scope.For<PictureInfo>().Add.After += OnPictureAddedGlobal;
            Scope.For<PictureInfo>().Delete.After += OnPictureDeleted;
            Scope.For<PictureInfo>().Edit.After += OnPictureEdited;
            Scope.For<Article>().Selection.Changed.After += OnArticleChanged;
            Scope.For<Article>().Edit.After += OnArticleChanged;

            Picture = new PictureViewModel(new PictureView(), new AsyncController(), scope);
            Scope.Focus.Changed += OnGlobalFocusChanged;
        }

        public void Unload()
        {
            Scope.RemoveAllHandlersFor(this);
        }

        protected override ITitleBuilder CreateTitleController()
        {
            return new PaneNameTypeSelectionAndSearchTitleBuilder(PaneName, SupportsMultiSelection.Yes);
        }

        protected override void Focused()
        {
            Scope.Focus.Set(typeof(PicturesViewModel), typeof(PictureInfo));
        }

        protected override void HandleWindowClosing()
        {
            // Clears the global picture selection so other listeners drop the picture before the
            // base class closes the window.
            Scope.For<PictureInfo>().Selection.Clear();
            base.HandleWindowClosing();
        }

        protected override void OnShown()
        {
            OnArticleChanged(Scope.For<Article>().Selection.Get());
            base.OnShown();
        }

        private void OnFileDropped(byte[] file)
        {
            Controls.FileDropped(file);
        }

        private void OnSelectionChanged(PictureInfo newSelection)
        {
            BackForward.SetSelected(newSelection);
            Controls.SetSelected(newSelection);
            Picture.SetSelected(newSelection);
            Refresh();
        }

        private void OnPictureEdited(IList<PictureInfo> infos)
        {
            // Remembers the shown picture by Id because the reload below creates new PictureInfo
            // objects. First expects that picture to still belong to the first selected article.
            var selectedPicId = Picture.CurrentPicture.Id;

            var loader = new ArticlePictureLoader(Scope.For<Article>().Selection.Get().First().Id, null);
            pictures = loader.GetPictures().ToList();

            var selected = pictures.First(pic => pic.Id == selectedPicId);
            Picture.SetSelected(selected);

            // Read-only pictures come first in load order, followed by editable ones sorted by
            // Position. Example: A (editable, Position 2), B (read-only), C (editable, Position 1)
            // becomes B, C, A.
            pictures = pictures.Where(x => x.Readonly).Concat(pictures.Where(x => !x.Readonly).OrderBy(x => x.Position)).ToList();
            SetPictureInfo(selected);
            Refresh();
        }

        private void OnPictureDeleted(IList<PictureInfo> infos)
        {
            foreach (var info in infos)
            {
                var currentIndex = pictures.IndexOf(info);
                if (currentIndex < 0)
                    continue;

                // The replacement is the previous picture, or the next one when the first is
                // deleted. For A, B, C: deleting A selects B, deleting C selects B, and deleting a
                // sole picture selects null.
                var newPictureInfo = currentIndex != 0 ? pictures[currentIndex - 1] : null;
                if (currentIndex == 0 && pictures.Count != 1)
                    newPictureInfo = pictures[1];
                pictures.Remove(info);
                BackForward.SetSelected(newPictureInfo);
                Controls.SetSelected(newPictureInfo);
                Picture.SetSelected(newPictureInfo);
            }

            // The children get the shrunk list once, after all deletions, so their counts and
            // Back/Forward states are correct.
            BackForward.SetPictureInfos(pictures);
            Controls.SetPictureInfos(pictures);
            Refresh();
        }

        /// <summary>
        /// Appends the picture at the end and makes it the selection in every child.
        /// </summary>
        private void OnPictureAdded(PictureInfo info)
        {
            pictures.Add(info);

            SetPictureInfo(info);
            Refresh();
        }

        private void SetPictureInfo(PictureInfo info)
        {
            BackForward.SetPictureInfos(pictures);
            Controls.SetPictureInfos(pictures);
            BackForward.SetSelected(info);
            Controls.SetSelected(info);
            Picture.SetSelected(info);
        }

        private void OnArticleChanged(IList<Article> articles)
        {
            // The title follows the article selection even while the pane is hidden.
            TitleController.UpdateTitleBasedOn(articles);

            if (!IsPaneVisible)
                return;

            if (articles.Count == 1)
            {
                var list = articles.ToList();
                // Pictures are loaded off the UI thread; the list is replaced and the panes are
                // updated only in the completion callback of the latest load.
                var request = ++pictureLoadRequest;
                // Captured by the worker lambda and read only by the completion callback, so the
                // pictures field changes only on completion.
                IList<PictureInfo> loaded = null;
                new AsyncController().Async(View, () =>
                {
                    var loader = new ArticlePictureLoader(list.First().Id, null);
                    loaded = loader.GetPictures().ToList();
                }, () =>
                {
                    // Example: if request 1 finishes after request 2 has started, 1 differs from
                    // pictureLoadRequest 2 and its result is discarded.
                    if (request != pictureLoadRequest)
                        return;
                    pictures = loaded;
                    UpdateOnArticleChanged(list);
                });
            }
            else
            {
                UpdateOnArticleChanged(articles);
            }
        }

        private void UpdateOnArticleChanged(IList<Article> articles)
        {
            if (articles.Count == 1)
            {
                // FirstOrDefault selects the first loaded picture, or null when the article has
                // none. The article is also passed on because it decides upload and edit rights.
                SetPictureInfo(pictures.FirstOrDefault());
                Controls.SetArticle(articles.First());
            }
            else if (articles.Count == 0)
            {
                pictures = new List<PictureInfo>();
                SetPictureInfo(null);
            }

                // With several articles the list is left as it is, and multiSelection hides it
                // behind the multi-selection region.
                multiSelection = articles.Count > 1;
                Refresh();
            
        }

        private void Refresh()
        {
            // Here noSelection means the list is empty, not that no picture is chosen.
            noSelection = !pictures.Any();
            Notify(() => MultiSelectionVisibility);
            Notify(() => NoMultiSelectionVisibility);
            Notify(() => NoSelectionVisibility);
            Notify(() => SelectionVisibility);
        }

        private void OnGlobalFocusChanged(Type focusedEntityType, Type focusedPaneViewModelType)
        {
            var articles = Scope.For<Article>().Selection.Get();

            // Article focus, or picture focus while articles are selected, reloads the pane.
            // Sub-article focus uses the parents of the selected sub-articles as the article set.
            // Any other focus empties the pane.
            if (focusedEntityType == typeof(Article))
            {
                OnArticleChanged(articles);
            }
            else if (focusedEntityType == typeof(PictureInfo) && articles.Any())
            {
                OnArticleChanged(articles);
            }
            else if (focusedEntityType == typeof(SubArticle))
            {
                var subArticles = Scope.For<SubArticle>().Selection.Get().Select(subArticle => subArticle.Parent);
                OnArticleChanged(subArticles.ToList());
            }
            else
            {
                ClearPicturesPane();
            }
        }

        private void ClearPicturesPane()
        {
            // Only the title, the flags and Controls are reset. The pictures list and BackForward
            // keep their state until the next article change.
            TitleController.UpdateTitleBasedOn(new List<Article>());

            noSelection = true;
            Controls.SetSelected(null);
            Controls.SetArticle(null);
            Notify(() => NoSelectionVisibility);
            Notify(() => SelectionVisibility);
            Notify(() => Picture);
        }

        /// <summary>
        /// Handles every global Add, including uploads from Controls. It reloads the first selected
        /// article's pictures and appends only added pictures whose Id appears there, so pictures
        /// from other articles are ignored.
        /// </summary>
        private void OnPictureAddedGlobal(IList<PictureInfo> pictureInfos)
        {
            var controller = new AsyncController();
            var article = Scope.For<Article>().Selection.Get().FirstOrDefault();
            if (article == null) return;
            
            IList<PictureInfo> pics = null;

            controller.Async(View,
                () =>
                {
                    var loader = new ArticlePictureLoader(article.Id, null);
                    pics = loader.GetPictures();
                },
                () =>
                {
                    foreach (var info in pictureInfos)
                    {
                        var inf = info;
                        if (pics.Any(p => p.Id == inf.Id))
                            OnPictureAdded(info);
                    }
                });
        }
    }
}
