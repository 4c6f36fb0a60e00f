/*
 * Backs the images tab of the article dialog, which holds eight toolbar buttons for picture
 * commands and a pictures view model. They share one mediator scope that must differ from the
 * global Mediator.Instance. The constructor builds the buttons and subscribes to the scope's
 * picture add, delete, edit and selection events and to article selection changes. Each of those
 * events calls Refresh so every button re-evaluates CanExecute. Load creates and loads the
 * pictures view model, and Unload releases it if Load has run. Unlike the documents tab, Load does
 * not call Refresh itself.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Notification;
using Desktop.Common.Toolbar.Controls;
using Domain;
using Frontend.WPF.PropertyChanged;
using SYVARO.Pictures.Commands;
using SYVARO.Pictures.Models;

namespace SYVARO.Articles.Dialogs.ArticleDialog
{
    public class ImagesTabViewModel : PropertyChangedImpl, ICustomTabContent
    {
        /// <summary>
        ///     Scope for this view model only
        /// </summary>
        private readonly Mediator scope;

        /// <summary>
        /// Null until Load runs, which is why Unload checks it first.
        /// </summary>
        private DialogPicturesViewModel images;

        public ImagesTabViewModel(Mediator scope, IUserPermission userPermissions)
        {
            this.scope = scope;

            #region garant single article in scope
            // Rejects the global mediator before any command or event handler is bound to scope.
            ThrowIfGivenGlobalMediator(scope);
            #endregion

            // definition of toolbar buttons
            this.Buttons = new List<IToolbarButtonViewModel>
                {
                new ToolbarButtonViewModel(this.scope, new SYVARO.Files.Commands.AddArticleImageCommand(this.scope))
                {
                    // Each button sets its own image path and small icon. The delete, up, down and
                    // rotate commands also receive userPermissions; the add, download, copy and
                    // view commands get only the scope.
                    Image = "24px/file-picture.png",
                    UseLargeIcon = false,
                    ToolTipConstant = "LANG_TOOLTIP_IMAGE_ADD_IMAGE_TO_ARTICLE"
                }, 
                new ToolbarButtonViewModel(this.scope, new DeleteCommand(this.scope, userPermissions))
                {
                    Image = "24px/remove-circle-1.png",
                    UseLargeIcon = false,
                    ToolTipConstant = "LANG_TOOLTIP_IMAGE_DELETE_IMAGE"
                },
                new ToolbarButtonViewModel(this.scope, new DownloadCommand(this.scope))
                {
                    Image = "24px/cloud-download.png",
                    UseLargeIcon = false,
                    ToolTipConstant = "LANG_TOOLTIP_IMAGE_DOWNLOAD"
                }, 
                new ToolbarButtonViewModel(this.scope, new UpCommand(this.scope, userPermissions))
                {
                    Image = "24px/arrow-up-7.png",
                    UseLargeIcon = false,
                    ToolTipConstant = "LANG_TOOLTIP_IMAGE_UP"
                },
                new ToolbarButtonViewModel(this.scope, new DownCommand(this.scope, userPermissions))
                {
                    Image = "24px/arrow-down-7.png",
                    UseLargeIcon = false,
                    ToolTipConstant = "LANG_TOOLTIP_IMAGE_DOWN"
                }, 
                new ToolbarButtonViewModel(this.scope, new RotateCommand(this.scope, userPermissions))
                {
                    Image = "24px/redo.png",
                    UseLargeIcon = false,
                    ToolTipConstant = "LANG_TOOLTIP_IMAGE_ROTATE"
                }, 
                new ToolbarButtonViewModel(this.scope, new CopyCommand(this.scope))
                {
                    Image = "24px/copy-3.png",
                    UseLargeIcon = false,
                    ToolTipConstant = "LANG_TOOLTIP_IMAGE_COPY"
                }, 
                new ToolbarButtonViewModel(this.scope, new ViewCommand(this.scope))
                {
                    Image = "24px/expand-1.png",
                    UseLargeIcon = false,
                    ToolTipConstant = "LANG_TOOLTIP_IMAGE_VIEW_IMAGE_FULLSCREEN"
                }
            };

            // Adding, deleting, editing or selecting a picture in this scope can change which
            // commands apply, so each of these events triggers Refresh.
            this.scope.For<PictureInfo>().Add.After += l => this.Refresh();
            this.scope.For<PictureInfo>().Delete.After += l => this.Refresh();
            this.scope.For<PictureInfo>().Edit.After += l => this.Refresh();
            this.scope.For<PictureInfo>().Selection.Changed.After += l => this.Refresh();

            // fires on before opening article
            this.scope.For<Domain.Article>().Selection.Changed.After += l => this.Refresh();
        }

        public DialogPicturesViewModel Images
        {
            get { return this.images; }
            private set
            {
                // Notify fires only on a new reference; Load creates a fresh instance each time,
                // so every Load raises it.
                if (this.images != value)
                {
                    this.images = value;
                    this.Notify("Images");
                }
            }
        }

        public IEnumerable<IToolbarButtonViewModel> Buttons { get; private set; }


        public void Load()
        {
            // A new pictures view model is built on every Load and bound to this tab's scope.
            this.Images = new DialogPicturesViewModel(this.scope);
            this.Images.Load();
        }

        public void Unload()
        {
            // Guards the case where Unload is called before any Load, when Images is still null.
            if (this.Images != null)
            {
                this.Images.Unload();
            }
        }

        /// <summary>
        ///     <para>Only accepts a new scoped mediator.</para>
        ///     <para>If this class is not inside a tab then can it be run with the global mediator</para>
        ///     <para>But inside a tab, it must be run with a different mediator</para>
        /// </summary>
        private static void ThrowIfGivenGlobalMediator(Mediator dialogMediator)
        {
            // This is a reference comparison, so any Mediator instance other than the global
            // singleton passes.
            if (dialogMediator == Mediator.Instance)
            {
                throw new ArgumentException();
            }
        }

        /// <summary>
        /// Walks all eight buttons; it is called from the five event subscriptions in the
        /// constructor.
        /// </summary>
        private void Refresh()
        {
            // For updating the button canExecute states
            this.Buttons.ForEach(b => b.RaiseCanExecuteChanged());
        }
    }
}
