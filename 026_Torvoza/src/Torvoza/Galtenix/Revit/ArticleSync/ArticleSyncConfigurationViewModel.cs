/*
 * Backs a WPF dialog that edits article sync settings held in a SyncOptions object. Show copies
 * the options and the caller's context into bindable properties and makes the dialog visible. As
 * the user toggles flags, the setters keep dependent flags consistent. OK writes the flags back
 * into that same SyncOptions, persists them, hides the dialog and runs the callback given to Show,
 * while Cancel only hides it. Show must run before OK, because the options object and the callback
 * are only assigned there.
 */
using Domain;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Torvoza.Galtenix.Classes;
using System;
using Action = System.Action;

namespace Torvoza.Galtenix.Revit.ArticleSync
{
    public class ArticleSyncConfigurationViewModel : ViewModelBase
    {
        #region Private fields

        private bool generateNew3DView;
        private bool deleteExistingImages;
        private bool addImage;
        private bool uploadExisting2DViews;
        private bool uploadExisting3DViews;
        private bool uploadExistingElevationViews;
        /// <summary>
        /// True while SaveAndRun is executing; the OK command's can-execute check reads it, so OK
        /// cannot be re-entered while the callback runs.
        /// </summary>
        private bool isHandlingCommand;
        private string attributeConfigurationName;
        /// <summary>
        /// The instance passed to Show; SaveAndRun writes the edited values back into it, so the
        /// caller sees the changes through its own reference.
        /// </summary>
        private SyncOptions options;
        private bool isVisible;
        /// <summary>
        /// Read only by ShowWarning.
        /// </summary>
        private LinkedItemState linkedItemsState;
        /// <summary>
        /// Runs after OK once the options are saved; when it is null, nothing runs.
        /// </summary>
        private Action okCallback;
        private bool importOccurrences;
        private bool deleteNotLinkedOccurrences;
        private bool shouldImportOccurrencesField;
        private bool canImportOccurrencesField;
        private bool uploadFamilyFiles;
        private bool downloadFamilyFiles;
        private bool showUploadFamilySymbolChkBoxField;
        private bool syncSubs;

        #endregion

        #region Public properties

        public bool UploadExisting2DViews
        {
            get => uploadExisting2DViews;
            set
            {
                if (uploadExisting2DViews == value)
                    return;

                uploadExisting2DViews = value;
                Notify(() => UploadExisting2DViews);
            }
        }

        public bool UploadExisting3DViews
        {
            get => uploadExisting3DViews;
            set
            {
                if (uploadExisting3DViews == value)
                    return;

                uploadExisting3DViews = value;
                Notify(() => UploadExisting3DViews);
            }
        }

        public bool UploadExistingElevationViews
        {
            get => uploadExistingElevationViews;
            set
            {
                if (uploadExistingElevationViews == value)
                    return;

                uploadExistingElevationViews = value;
                Notify(() => UploadExistingElevationViews);
            }
        }

        public bool GenerateNew3DView
        {
            get => generateNew3DView;
            set
            {
                if (generateNew3DView == value)
                    return;

                generateNew3DView = value;
                Notify(() => GenerateNew3DView);
            }
        }

        /// <summary>
        /// This setter has no equality guard, so every assignment notifies AddImage and
        /// CanChangeSettings. Turning it off also clears the five image-related flags, so AddImage
        /// off is never saved with image uploads or deletions still set.
        /// </summary>
        public bool AddImage
        {
            get => addImage;
            set
            {
                addImage = value;
                Notify(() => AddImage);
                Notify(() => CanChangeSettings);
                if(!value)
                {
                    GenerateNew3DView = false;
                    DeleteExistingImages = false;
                    UploadExisting2DViews = false;
                    UploadExisting3DViews = false;
                    UploadExistingElevationViews = false;
                }
            }
        }

        public bool DeleteExistingImages
        {
            get => deleteExistingImages;
            set
            {
                if (deleteExistingImages == value)
                    return;

                deleteExistingImages = value;
                Notify(() => DeleteExistingImages);
            }
        }

        /// <summary>
        /// Clearing it also clears DeleteNotLinkedOccurrences; setting it to true leaves that flag
        /// unchanged.
        /// </summary>
        public bool ImportOccurrences
        {
            get => importOccurrences;
            set
            {
                importOccurrences = value;
                if (!value)
                    DeleteNotLinkedOccurrences = false;
                Notify(() => ImportOccurrences);
            }
        }

        /// <summary>
        /// Upload and download of family files exclude each other, so turning one on turns the
        /// other off. The recursion stops because setting the other flag to false skips its own
        /// cross-clear.
        /// </summary>
        public bool UploadFamilyFiles
        {
            get => uploadFamilyFiles;
            set
            {
                uploadFamilyFiles = value;
                if (uploadFamilyFiles)
                    DownloadFamilyFiles = false;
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
                if (value)
                    UploadFamilyFiles = false;
                Notify(() => DownloadFamilyFiles);
            }
        }

        /// <summary>
        /// Set only from Show, with a value the caller passes in.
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

        public bool CanImportOccurrences
        {
            get => canImportOccurrencesField;
            set
            {
                canImportOccurrencesField = value;
                Notify("CanImportOccurrences");
            }
        }

        public bool DeleteNotLinkedOccurrences
        {
            get => deleteNotLinkedOccurrences;
            set
            {
                deleteNotLinkedOccurrences = value;
                Notify(() => DeleteNotLinkedOccurrences);
            }
        }
        public bool SyncSubs
        {
            get => syncSubs;
            set
            {
                syncSubs = value;
                Notify(() => SyncSubs);
            }
        }

        /// <summary>
        /// Show sets this true as its last step and Hide sets it false; the guard avoids duplicate
        /// notifications.
        /// </summary>
        public bool IsVisible
        {
            get => isVisible;
            private set
            {
                if (isVisible == value) return;
                isVisible = value;
                Notify(() => IsVisible);
            }
        }

        public string AttributeConfigurationName
        {
            get => attributeConfigurationName;
            private set
            {
                if (attributeConfigurationName == value)
                    return;

                attributeConfigurationName = value;
                Notify(() => AttributeConfigurationName);
            }
        }

        /// <summary>
        /// Derived from AddImage, which is why the AddImage setter raises a notification for it.
        /// </summary>
        public bool CanChangeSettings => AddImage;
        /// <summary>
        /// Read again on each access from the current project's user; only ReadWrite rights allow
        /// images to be synced.
        /// </summary>
        public bool CanSyncImages => ProjectBase.CurrentInstance.CurrentUser.EquipmentRights == PermissionLevel.ReadWrite;
        /// <summary>
        /// Computed from a field, so nothing notifies it automatically; Show raises its
        /// notification after storing linkedItemsState.
        /// </summary>
        public bool ShowWarning => linkedItemsState != LinkedItemState.AllHaveImages;


        #endregion

        #region Commands

        public DelegateCommand OKCommand { get; }
        public DelegateCommand CancelCommand { get; }

        #endregion

        public ArticleSyncConfigurationViewModel()
        {
            // The field already defaults to false, so the setter's guard returns early and no
            // notification is raised here.
            IsVisible = false;
            isHandlingCommand = false;
            // OK can only execute while no SaveAndRun is in progress; Cancel has no such check.
            OKCommand = new DelegateCommand(SaveAndRun,(x) => !isHandlingCommand);
            CancelCommand = new DelegateCommand(Cancel);
        }

        public void Show(SyncOptions opt, string configName, LinkedItemState linkedItemState, bool shouldImportOccurrences, bool canImportOccurrences, bool showUploadFamilySymbolChkBox, Action okAction)
        {
            AttributeConfigurationName = configName;
            options = opt;
            // Order matters here. The image flags load before AddImage because AddImage false
            // clears them again. That happens when it was saved off or when the user lacks
            // ReadWrite rights.
            UploadExisting3DViews = opt.UploadExisting3DViews;
            UploadExisting2DViews = opt.UploadExisting2DViews;
            UploadExistingElevationViews = opt.UploadExistingElevationViews;
            DeleteExistingImages = opt.DeleteExistingImagesInDb;
            GenerateNew3DView = opt.GenerateNew3DView;
            AddImage = opt.AddImage && CanSyncImages;
            // Likewise DeleteNotLinkedOccurrences loads before ImportOccurrences, which clears it
            // when occurrences are not imported or cannot be.
            DeleteNotLinkedOccurrences = opt.DeleteNotLinkedOccurrences;
            ImportOccurrences = opt.ImportOccurrences && canImportOccurrences;
            CanImportOccurrences = canImportOccurrences;
            ShouldImportOccurrences = shouldImportOccurrences;
            // When both family-file flags are saved as true, Download wins. Upload true clears
            // Download, then Download true clears Upload, leaving Upload false and Download true.
            UploadFamilyFiles = opt.UploadFamilyFiles;
            DownloadFamilyFiles = opt.DownloadFamilyFiles;
            ShowUploadFamilySymbolChkBox = showUploadFamilySymbolChkBox;
            SyncSubs = opt.SyncSubs;
            okCallback = okAction;
            linkedItemsState = linkedItemState;
            IsVisible = true;
            // ShowWarning depends on linkedItemsState, assigned just above, so its notification
            // must come after that assignment.
            Notify(() => ShowWarning);
        }

        /// <summary>
        /// Copies the edited values back into the same SyncOptions passed to Show, saves them,
        /// hides the dialog and then runs the callback. The callback runs while isHandlingCommand
        /// is still true, so OK stays disabled until it returns or throws.
        /// </summary>
        private void SaveAndRun(object sender)
        {
            isHandlingCommand = true;
            // Disables OK in the view before any work starts.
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
            options.SyncSubs = SyncSubs;
            // Saved before the callback, so the registry keeps the new values even if the callback
            // throws.
            options.SaveValuesToRegistry();
            // Hidden before the callback runs, so the dialog is already closed while the callback
            // does its work.
            Hide();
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

        /// <summary>
        /// Discards the edits: the SyncOptions object is left untouched and nothing is written to
        /// the registry. The next Show reloads the properties from whatever options it is given.
        /// </summary>
        private void Cancel(object sender)
        {
            Hide();
        }

        private void Hide()
        {
            IsVisible = false;
        }
    }
}
