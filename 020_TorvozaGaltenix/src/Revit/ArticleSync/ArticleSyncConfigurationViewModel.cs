using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Torvoza.Galtenix.Classes;
using System;

namespace Torvoza.Galtenix.Revit.ArticleSync
{
    /// <summary>
    /// Class that manages the work on the article sync configuration
    /// </summary>
    public class ArticleSyncConfigurationViewModel : ViewModelBase
    {
        private bool generateNew3DView;
        private bool deleteExistingImages;

        private bool addImage;
        private bool uploadExisting2DViews;

        private bool uploadExisting3DViews;
        private bool uploadExistingElevationViews;

        private bool isHandlingCommand;
        private string attributeConfigurationName;
        private FamilyImageExporterOptions options;
        private bool isVisible;
        private LinkedItemState linkedItemsState;
        private Action okCallback;
        private bool importOccurrences;
        private bool deleteNotLinkedOccurrences;
        private bool shouldImportOccurrencesField;
        private bool canImportOccurrencesField;
        private bool uploadFamilyFiles;
        private bool downloadFamilyFiles;
        private bool showUploadFamilySymbolChkBoxField;

        /// <summary>
        /// Standard constructor
        /// </summary>
        public ArticleSyncConfigurationViewModel()
        {
            IsVisible = false;
            isHandlingCommand = false;
            // The command is disabled while SaveAndRun is executing, so a second click cannot
            // start another sync before the callback returns.
            OKCommand = new DelegateCommand(SaveAndRun, x => !isHandlingCommand);
            CancelCommand = new DelegateCommand(Cancel);
        }

        /// <summary>
        /// Gets or sets value whether the existing 2D views should be uploaded.
        /// </summary>
        public bool UploadExisting2DViews
        {
            get => uploadExisting2DViews;
            set
            {
                if (uploadExisting2DViews == value)
                {
                    return;
                }

                uploadExisting2DViews = value;
                Notify(() => UploadExisting2DViews);
            }
        }

        /// <summary>
        /// Gets or sets value whether the existing 3D views should be uploaded.
        /// </summary>
        public bool UploadExisting3DViews
        {
            get => uploadExisting3DViews;
            set
            {
                if (uploadExisting3DViews == value)
                {
                    return;
                }

                uploadExisting3DViews = value;
                Notify(() => UploadExisting3DViews);
            }
        }

        /// <summary>
        /// Gets or sets value whether existing elevation views should be uploaded.
        /// </summary>
        public bool UploadExistingElevationViews
        {
            get => uploadExistingElevationViews;
            set
            {
                if (uploadExistingElevationViews == value)
                {
                    return;
                }

                uploadExistingElevationViews = value;
                Notify(() => UploadExistingElevationViews);
            }
        }

        /// <summary>
        /// Gets or sets value whether a new 3D view should be generated
        /// </summary>
        public bool GenerateNew3DView
        {
            get => generateNew3DView;
            set
            {
                if (generateNew3DView == value)
                {
                    return;
                }

                generateNew3DView = value;
                Notify(() => GenerateNew3DView);
            }
        }

        /// <summary>
        /// Gets or sets value whether the images should be added.
        /// </summary>
        public bool AddImage
        {
            get => addImage;
            set
            {
                // There is no equality check here, so CanChangeSettings is always notified and the
                // dependent options are cleared even when the value is unchanged.
                addImage = value;
                Notify(() => AddImage);
                Notify(() => CanChangeSettings);

                // Turning images off also clears every image sub-option, so no image work can
                // remain selected while the image controls are disabled.
                if (!value)
                {
                    GenerateNew3DView = false;
                    DeleteExistingImages = false;
                    UploadExisting2DViews = false;
                    UploadExisting3DViews = false;
                    UploadExistingElevationViews = false;
                }
            }
        }

        /// <summary>
        /// Gets or sets value whether the existing images should be deleted.
        /// </summary>
        public bool DeleteExistingImages
        {
            get => deleteExistingImages;
            set
            {
                if (deleteExistingImages == value)
                {
                    return;
                }

                deleteExistingImages = value;
                Notify(() => DeleteExistingImages);
            }
        }

        /// <summary>
        /// Gets or sets whether occurrences should be added.
        /// </summary>
        public bool ImportOccurrences
        {
            get => importOccurrences;
            set
            {
                importOccurrences = value;

                // Deleting unlinked occurrences depends on importing them; switching import off
                // clears the delete option.
                if (!value)
                {
                    DeleteNotLinkedOccurrences = false;
                }

                Notify(() => ImportOccurrences);
            }
        }
        public bool UploadFamilyFiles
        {
            get => uploadFamilyFiles;
            set
            {
                uploadFamilyFiles = value;

                // Upload and download of family files exclude each other. Setting one clears the
                // other, and the cleared setter does not reset the first, so there is no
                // recursion.
                if (uploadFamilyFiles)
                {
                    DownloadFamilyFiles = false;
                }

                Notify(() => UploadFamilyFiles);
            }
        }

        public bool ShowUploadFamilySymbolChkBox
        {
            get => showUploadFamilySymbolChkBoxField;
            set
            {
                showUploadFamilySymbolChkBoxField = value;
                Notify(() => ShowUploadFamilySymbolChkBox);
            }
        }

        public bool DownloadFamilyFiles
        {
            get => downloadFamilyFiles;
            set
            {
                downloadFamilyFiles = value;

                // This mirrors UploadFamilyFiles: enabling download clears upload. Setting both to
                // false leaves both off.
                if (value)
                {
                    UploadFamilyFiles = false;
                }

                Notify(() => DownloadFamilyFiles);
            }
        }

        /// <summary>
        /// Gets whether occurrences should be imported or not.
        /// </summary>
        public bool ShouldImportOccurrences
        {
            get => shouldImportOccurrencesField;
            private set
            {
                shouldImportOccurrencesField = value;
                Notify(() => ShouldImportOccurrences);
            }
        }

        /// <summary>
        /// Gets or sets whether occurrences can be imported or not.
        /// </summary>
        public bool CanImportOccurrences
        {
            get => canImportOccurrencesField;
            set
            {
                canImportOccurrencesField = value;
                // This is the only setter that notifies by string name, so renaming the property
                // requires updating this literal.
                Notify("CanImportOccurrences");
            }
        }

        /// <summary>
        /// Gets or sets whether occurrences that are not linked anymore should be
        /// deleted.
        /// </summary>
        public bool DeleteNotLinkedOccurrences
        {
            get => deleteNotLinkedOccurrences;
            set
            {
                deleteNotLinkedOccurrences = value;
                Notify(() => DeleteNotLinkedOccurrences);
            }
        }

        /// <summary>
        /// Gets whether the configuration is visible.
        /// </summary>
        public bool IsVisible
        {
            get => isVisible;
            private set
            {
                if (isVisible == value)
                {
                    return;
                }

                isVisible = value;
                Notify(() => IsVisible);
            }
        }

        /// <summary>
        /// Gets the attribute configuration name to display
        /// </summary>
        public string AttributeConfigurationName
        {
            get => attributeConfigurationName;
            private set
            {
                if (attributeConfigurationName == value)
                {
                    return;
                }

                attributeConfigurationName = value;
                Notify(() => AttributeConfigurationName);
            }
        }

        /// <summary>
        /// Gets whether the user can change the settings.
        /// </summary>
        public bool CanChangeSettings => AddImage;

        /// <summary>
        /// Gets whether synchronization for the images is possible.
        /// </summary>
        public bool CanSyncImages => ProjectBase.CurrentInstance.CurrentUser.EquipmentRights == Domain.PermissionLevel.change;

        /// <summary>
        /// Gets whether a warning should be displayed.
        /// </summary>
        public bool ShowWarning => (uint)linkedItemsState > 0;

        /// <summary>
        /// Gets the OK Command
        /// </summary>
        public DelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// Gets the Cancel Command
        /// </summary>
        public DelegateCommand CancelCommand { get; private set; }

        /// <summary>
        /// Shows the configuration.
        /// </summary>
        /// <param name="options">Options to use.</param>
        /// <param name="attributeConfigurationName">Name of the chosen attributeset configuration.</param>
        /// <param name="linkedItemState">Status of the linked items.</param>
        /// <param name="shouldImportOccurrences">if set to <c>true</c> occurrences can be imported.</param>
        /// <param name="canImportOccurrences">if set to <c>true</c> the user can import occurrences.</param>
        /// <param name="showUploadFamilySymbolChkBox">if set to <c>true</c> shows the "Upload Family Files" checkbox.</param>
        /// <param name="okAction">Action to run when the user confirms the execution.</param>
        public void Show(FamilyImageExporterOptions options, string attributeConfigurationName, LinkedItemState linkedItemState, bool shouldImportOccurrences, bool canImportOccurrences, bool showUploadFamilySymbolChkBox, Action okAction)
        {
            // Order matters. The image sub-options are copied before AddImage, because setting
            // AddImage to false clears them. If AddImage were set first, the restored sub-options
            // could stay on while images are disabled.
            AttributeConfigurationName = attributeConfigurationName;
            this.options = options;
            UploadExisting3DViews = options.UploadExisting3DViews;
            UploadExisting2DViews = options.UploadExisting2DViews;
            UploadExistingElevationViews = options.UploadExistingElevationViews;
            DeleteExistingImages = options.DeleteExistingImagesInDb;
            GenerateNew3DView = options.GenerateNew3DView;
            // Saved options cannot enable images for a user without change rights, whatever the
            // registry holds.
            AddImage = options.AddImage && CanSyncImages;
            // This is set before ImportOccurrences, so that a false import value clears it again
            // and the two stay consistent.
            DeleteNotLinkedOccurrences = options.DeleteNotLinkedOccurrences; 
            // Importing stays off whenever the caller reports that occurrences cannot be imported,
            // even if it was saved as on.
            ImportOccurrences = options.ImportOccurrences && canImportOccurrences;
            CanImportOccurrences = canImportOccurrences;
            ShouldImportOccurrences = shouldImportOccurrences;
            // If both values were saved as true, DownloadFamilyFiles is applied second and wins,
            // leaving upload off.
            UploadFamilyFiles = options.UploadFamilyFiles;
            DownloadFamilyFiles = options.DownloadFamilyFiles;
            ShowUploadFamilySymbolChkBox = showUploadFamilySymbolChkBox;
            okCallback = okAction;
            linkedItemsState = linkedItemState;
            IsVisible = true;
            // ShowWarning is computed from linkedItemsState and has no setter, so it must be
            // notified explicitly after that field changes.
            Notify(() => ShowWarning);
        }

        /// <summary>
        /// The options object passed to Show is updated and saved before the callback, so the sync
        /// reads the confirmed values and they persist for the next session.
        /// </summary>
        private void SaveAndRun(object sender)
        {
            // Blocks re-entry through the command's CanExecute until the callback has finished.
            isHandlingCommand = true;
            OKCommand.RaiseCanExecuteChanged();

            options.DeleteExistingImagesInDb = DeleteExistingImages;
            options.GenerateNew3DView = GenerateNew3DView;
            options.UploadExisting2DViews = UploadExisting2DViews;
            options.UploadExisting3DViews = UploadExisting3DViews;
            options.UploadExistingElevationViews = UploadExistingElevationViews;
            options.AddImage = AddImage;
            options.DeleteNotLinkedOccurrences = DeleteNotLinkedOccurrences;
            options.ImportOccurrences = ImportOccurrences;
            options.UploadFamilyFiles = UploadFamilyFiles;
            options.DownloadFamilyFiles = DownloadFamilyFiles;
            options.SaveValuesToRegistry();

            // The dialog is hidden before the callback runs, so it is no longer shown while the
            // sync executes.
            Hide();

            // isHandlingCommand is reset even if the callback throws, so the OK command is
            // enabled again.
            try
            {
                okCallback?.Invoke();
            }
            finally
            {
                isHandlingCommand = false;
                OKCommand.RaiseCanExecuteChanged();
            }
        }

        private void Cancel(object sender)
        {
            // Cancel only hides the dialog. The options object and registry keep their previous
            // values, and the callback is never invoked.
            Hide();
        }

        private void Hide()
        {
            IsVisible = false;
        }
    }
}
