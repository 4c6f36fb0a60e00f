/*
 * Holds the state of a dialog that edits image and occurrence sync choices stored in a
 * FamilyImageExporterOptions object. Show copies the options into bindable properties, stores the
 * callback and linked-item state, and sets IsVisible to true. Turning AddImage off clears every
 * dependent image choice, and turning ImportOccurrences off clears DeleteNotLinkedOccurrences.
 * OKCommand writes the properties back into the same options object, persists them with
 * SaveValuesToRegistry, hides the dialog and then runs the callback, while CancelCommand only
 * hides. Show must run before OK, because SaveAndClose writes into the options reference that Show
 * stores.
 */
using System;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class ArticleSyncConfigurationViewModel : ViewModelBase
    {
        private bool generateNew3DView;
        private bool deleteExistingImages;
        private bool addImage;
        private bool uploadExisting2DViews;
        private bool uploadExisting3DViews;
        private bool uploadExistingElevationViews;
        /// <summary>
        /// True while SaveAndClose runs, and OKCommand's can-execute predicate reads it, so OK is
        /// disabled during the save and the callback.
        /// </summary>
        private bool isHandlingCommand;
        private string attributeConfigurationName;
        /// <summary>
        /// Captured by Show and changed in place by SaveAndClose; it stays null until Show is
        /// called.
        /// </summary>
        private FamilyImageExporterOptions options;
        private bool isVisible;
        private LinkedItemState linkedItemsState;
        /// <summary>
        /// Supplied by Show and invoked after the dialog hides on OK, but Cancel never invokes it;
        /// a null value is tolerated because it is invoked with ?.
        /// </summary>
        private Action okCallback;
        private bool importOccurrences;
        private bool deleteNotLinkedOccurrences;
        private bool canImportOccurrences;

        public ArticleSyncConfigurationViewModel()
        {
            IsVisible = false;
            isHandlingCommand = false;
            // The predicate ignores its argument, so OK's enabled state changes only when
            // SaveAndClose flips isHandlingCommand and raises CanExecuteChanged.
            this.OKCommand = new DelegateCommand(this.SaveAndClose, x => !this.isHandlingCommand);
            this.CancelCommand = new DelegateCommand(this.Cancel);
        }

        public bool UploadExisting2DViews
        {
            get
            {
                return this.uploadExisting2DViews;
            }

            set
            {
                if (this.uploadExisting2DViews == value)
                {
                    return;
                }

                this.uploadExisting2DViews = value;
                this.Notify(() => this.UploadExisting2DViews);
            }
        }

        public bool UploadExisting3DViews
        {
            get
            {
                return this.uploadExisting3DViews;
            }

            set
            {
                if (this.uploadExisting3DViews == value)
                {
                    return;
                }

                this.uploadExisting3DViews = value;
                this.Notify(() => this.UploadExisting3DViews);
            }
        }

        public bool UploadExistingElevationViews
        {
            get
            {
                return this.uploadExistingElevationViews;
            }

            set
            {
                if (this.uploadExistingElevationViews == value)
                {
                    return;
                }

                this.uploadExistingElevationViews = value;
                this.Notify(() => this.UploadExistingElevationViews);
            }
        }

        public bool GenerateNew3DView
        {
            get
            {
                return this.generateNew3DView;
            }

            set
            {
                if (this.generateNew3DView == value)
                {
                    return;
                }

                this.generateNew3DView = value;
                this.Notify(() => this.GenerateNew3DView);
            }
        }

        public bool AddImage
        {
            get
            {
                return this.addImage;
            }

            // Unlike the other flags, this setter has no equality guard and always notifies,
            // including for CanChangeSettings, which is derived from AddImage.
            set
            {
                this.addImage = value;
                this.Notify(() => this.AddImage);
                this.Notify(() => this.CanChangeSettings);

                // Turning images off forces all five dependent image flags to false. Turning
                // images on restores none of them, so each stays false until it is set again.
                if (!value)
                {
                    this.GenerateNew3DView = false;
                    this.DeleteExistingImages = false;
                    this.UploadExisting2DViews = false;
                    this.UploadExisting3DViews = false;
                    this.UploadExistingElevationViews = false;
                }
            }
        }

        public bool DeleteExistingImages
        {
            get
            {
                return this.deleteExistingImages;
            }

            set
            {
                if (this.deleteExistingImages == value)
                {
                    return;
                }

                this.deleteExistingImages = value;
                this.Notify(() => this.DeleteExistingImages);
            }
        }

        public bool ImportOccurrences
        {
            get
            {
                return importOccurrences;
            }
            set
            {
                importOccurrences = value;
                // The dependent delete option is cleared before ImportOccurrences notifies, so
                // bindings see both changes together.
                if (!value)
                    DeleteNotLinkedOccurrences = false;
                Notify(()=>ImportOccurrences);
            }
        }

        private bool shouldImportOccurrencesField;

        public bool ShouldImportOccurrences
        {
            get { return shouldImportOccurrencesField; }
            // Only Show assigns this, from its shouldImportOccurrences argument; it is kept apart
            // from the user-editable ImportOccurrences.
            private set
            {
                shouldImportOccurrencesField = value;
                Notify(()=>ShouldImportOccurrences);
            }
        }

        public bool DeleteNotLinkedOccurrences
        {
            get { return deleteNotLinkedOccurrences; }
            set
            {
                deleteNotLinkedOccurrences = value;
                Notify(()=>DeleteNotLinkedOccurrences);
            }
        }

        public bool IsVisible
        {
            get
            {
                return this.isVisible;
            }

            private set
            {
                if (this.isVisible == value)
                {
                    return;
                }

                this.isVisible = value;
                this.Notify(() => this.IsVisible);
            }
        }

        public string AttributeConfigurationName
        {
            get
            {
                return this.attributeConfigurationName;
            }

            private set
            {
                if (this.attributeConfigurationName == value)
                {
                    return;
                }

                this.attributeConfigurationName = value;
                this.Notify(() => this.AttributeConfigurationName);
            }
        }

        /// <summary>
        /// Mirrors AddImage and has no setter, so its change notification is raised from the
        /// AddImage setter.
        /// </summary>
        public bool CanChangeSettings
        {
            get
            {
                return this.AddImage;
            }
        }

        /// <summary>
        /// Read again on every access from the current project user's rights; Show uses it to force
        /// AddImage off when it is false.
        /// </summary>
        public bool CanSyncImages => ProjectBase.CurrentInstance.CurrentUser.EquipmentRights == 1;

        /// <summary>
        /// Derived from the state passed to Show, so Show must raise its notification explicitly
        /// after storing linkedItemsState.
        /// </summary>
        public bool ShowWarning => this.linkedItemsState != 0;

        public DelegateCommand OKCommand { get; private set; }

        public DelegateCommand CancelCommand { get; private set; }

        /// <summary>
        /// The order of assignments matters. AddImage is set after the image flags, so a false
        /// result runs its setter and clears the flags that were just loaded. For example, with
        /// options.AddImage true and CanSyncImages false, all six image values end up false.
        /// DeleteNotLinkedOccurrences is likewise loaded before ImportOccurrences, so a false
        /// import value clears it.
        /// </summary>
        public void Show(FamilyImageExporterOptions options, string attributeConfigurationName, LinkedItemState linkedItemState, bool shouldImportOccurrences, bool canImportOccurrences, Action okAction)
        {
            this.AttributeConfigurationName = attributeConfigurationName;
            this.options = options;
            // Elevation views are loaded from the options like the other view choices, so the
            // dialog opens with the saved value.
            this.UploadExistingElevationViews = options.UploadExistingElevationViews;
            this.UploadExisting3DViews = options.UploadExisting3DViews;
            this.UploadExisting2DViews = options.UploadExisting2DViews;
            this.DeleteExistingImages = options.DeleteExistingImagesInDb;
            this.GenerateNew3DView = options.GenerateNew3DView;
            this.AddImage = options.AddImage && this.CanSyncImages;
            this.DeleteNotLinkedOccurrences = options.DeleteNotLinkedOccurrences;
            // Import is on only when it was saved on and is currently allowed; with
            // canImportOccurrences false, the setter also clears DeleteNotLinkedOccurrences.
            this.ImportOccurrences = options.ImportOccurrences && canImportOccurrences;
            this.CanImportOccurrences = canImportOccurrences;
            this.ShouldImportOccurrences = shouldImportOccurrences;
            this.okCallback = okAction;
            this.linkedItemsState = linkedItemState;
            this.IsVisible = true;
            this.Notify(() => this.ShowWarning);
        }

        public bool CanImportOccurrences
        {
            get
            {
                return canImportOccurrences;
            }
            set
            {
                canImportOccurrences = value;
                // Notifies by string name, so the literal must match the property name.
                Notify("CanImportOccurrences");
            }
        }

        /// <summary>
        /// Copies every user-editable flag into the options object received by Show, persists them,
        /// hides the dialog and only then runs the callback, so the callback sees the saved values.
        /// If the callback throws, the exception still propagates after the finally block.
        /// </summary>
        private void SaveAndClose(object sender)
        {
            this.isHandlingCommand = true;
            this.OKCommand.RaiseCanExecuteChanged();
            this.options.DeleteExistingImagesInDb = this.DeleteExistingImages;
            this.options.GenerateNew3DView = this.GenerateNew3DView;
            this.options.UploadExisting2DViews = this.UploadExisting2DViews;
            this.options.UploadExisting3DViews = this.UploadExisting3DViews;
            this.options.UploadExistingElevationViews = this.UploadExistingElevationViews;
            this.options.AddImage = this.AddImage;
            this.options.DeleteNotLinkedOccurrences = this.DeleteNotLinkedOccurrences;
            this.options.ImportOccurrences = this.ImportOccurrences;
            this.options.SaveValuesToRegistry();
            this.Hide();
            try
            {
                okCallback?.Invoke();
            }
            finally
            {
                // Reset after the callback returns or throws, so OK is enabled again.
                this.isHandlingCommand = false;
                this.OKCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// The edits stay only in this view model and are never written to options; the next Show
        /// reloads every value from the options it is given.
        /// </summary>
        private void Cancel(object sender)
        {
            this.Hide();
        }

        private void Hide()
        {
            this.IsVisible = false;
        }
    }
}
