namespace Desktop.Common.Images.Commands
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Forms;
    using Desktop.Common.Commands;
    using Domain;
    using Domain.Services.Image;
    using Frontend.WPF.Services;
    using Infrastructure.Extensions;
    using Infrastructure.Data;
    using Torvoza.Galtenix.Language;
    using Notification;
    using PGK.Extensions;

    /// <summary>
    ///     This class represents the upload images command.
    /// </summary>
    public class AddCommand : ImageCommandBase
    {
        /// <summary>
        /// The limit is 30 MB, which is 31,457,280 bytes.
        /// </summary>
        private const int FilesizeThreshold = 1024 * 1024 * 30;
        private readonly ISqlExecuter sqlExecuter;
        private readonly IUserPermission userPermission;
        private readonly IMessageBoxService messageBoxService;

        /// <summary>
        ///     Initializes a new instance of the <see cref="AddCommand" /> class.
        /// </summary>
        /// <param name="scope">The scope.</param>
        /// <param name="userPermission">The user permission.</param>
        /// <param name="sqlExecuter">The SQL executer.</param>
        /// <param name="messageBoxService">The message box service.</param>
        /// <param name="imageServiceResolver">The image service resolver.</param>
        public AddCommand(
            Mediator scope,
            IUserPermission userPermission,
            ISqlExecuter sqlExecuter,
            IMessageBoxService messageBoxService,
            IImageServiceResolver imageServiceResolver)
            : base(scope, imageServiceResolver)
        {
            this.sqlExecuter = sqlExecuter;
            this.userPermission = userPermission;
            this.messageBoxService = messageBoxService;
        }

        /// <summary>
        ///     Gets the title of the Command.
        /// </summary>
        /// <value>The title of the Command.</value>
        public override string Title
        {
            get
            {
                return Language.GetLang("LANG_UPLOAD_IMAGES");
            }
        }

        /// <summary>
        ///     Determines whether this instance can execute the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        ///     <c>true</c> if this instance can execute the specified parameter; otherwise, <c>false</c>.
        /// </returns>
        public override bool CanExecute(object parameter)
        {
            return this.CanManipulateImageForSelection(this.userPermission);
        }

        /// <summary>
        ///     This function is called when the command is executed
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public override void Execute(object parameter)
        {
            var imageService = this.GetCurrentImageService();

            // The ids are materialized before any upload, because each upload changes the image
            // selection and the target entities must stay fixed.
            var entitiesIds = this.GetSelectedEntities().Select(item => item.Id).FastToIList();

            var remainingFiles = new List<string>();
            // The callback runs only when the dialog returns OK and no file is too big. On cancel,
            // remainingFiles stays empty, so no error is shown.
            this.SelectFiles(
                fileNames =>
                    {
                        // This is a separate copy because fileNames is being enumerated below
                        // while names are removed from this list; removing from the list being
                        // enumerated would throw.
                        remainingFiles = fileNames.ToList();

                        fileNames.ForEach(
                            fileName =>
                                {
                                    var uploadedCount = 0;
                                    entitiesIds.ForEach(
                                        entityId =>
                                            {
                                                imageService.UploadNewImage(
                                                    fileName,
                                                    entityId,
                                                    image =>
                                                        {
                                                            uploadedCount++;

                                                            // Each uploaded image is announced first and then
                                                            // selected, once per file and entity pair.
                                                            this.Scope.For<Domain.Image>().Add.Fire(image);
                                                            this.Scope.For<Domain.Image>().Selection.Set(image);
                                                        },
                                                    this.sqlExecuter);
                                            });
                                    // A name leaves the list only after its loop over every
                                    // selected entity has returned and at least one upload succeeded.
                                    if (uploadedCount > 0)
                                    {
                                        remainingFiles.Remove(fileName);
                                    }
                                });
                    });
            // Any name still in the list was not handled, and all such names are listed one per
            // line in a single message.
            if (remainingFiles.Any())
            {
                this.messageBoxService.Show(
                    Language.GetLang("LANG_IMAGE_UPLOAD_FAILED").FormatWith(remainingFiles.Join(System.Environment.NewLine)),
                    Language.GetLang("LANG_ERROR"),
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
        }

        /// <summary>
        ///     Gets the minimum permissions.
        /// </summary>
        /// <returns>A list of permissions</returns>
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // No static permission is required here; CanExecute relies on
            // CanManipulateImageForSelection instead.
            return new List<IStaticPermissionCheck>();
        }

        private void SelectFiles(Action<List<string>> onFileNamesSelected)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                Filter = "Image files|*.JPG;*.JPEG;*.GIF;*.BMP;*.TIFF;*.TIF;*.PNG",
                Multiselect = true
            };

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // The loop returns on the first file over the limit, so only that file is reported
                // and the whole selection is dropped without uploading anything. A file of exactly
                // 31,457,280 bytes still passes because the test is strictly greater than.
                foreach (var fileName in openFileDialog.FileNames.Where(fileName => new FileInfo(fileName).Length > FilesizeThreshold))
                {
                    this.messageBoxService.Show(
                        Language.GetLang("LANG_IMAGE_FILE_TOO_BIG").FormatWith(fileName),
                        Language.GetLang("LANG_ERROR"),
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                    return;
                }

                onFileNamesSelected(openFileDialog.FileNames.ToList());
            }
        }
    }
}
