using Desktop.Common.Files;
using Frontend.Infrastructure.FileServices;
using Frontend.Infrastructure.Notification;
using File = Domain.File;

namespace Desktop.Common.Events
{
    /// <summary>
    /// Asks for the file dialog for one file. The listener shows it before Publish returns and sets
    /// DialogResult and the (possibly replaced) File.
    /// </summary>
    public sealed class RequestFileDialog
    {
        public RequestFileDialog(Mediator scope, IFileService fileService, IFileServicePreferences preferences, File file)
        {
            Scope = scope;
            FileService = fileService;
            Preferences = preferences;
            File = file;
        }

        public Mediator Scope { get; }
        public IFileService FileService { get; }
        public IFileServicePreferences Preferences { get; }
        public File File { get; set; }
        public bool DialogResult { get; set; }

        /// <summary>
        /// Shows the dialog for the file; true when the user confirmed, and file is then the
        /// dialog's file.
        /// </summary>
        public static bool ShowDialog(Mediator scope, IFileService fileService, IFileServicePreferences preferences, ref File file)
        {
            var request = new RequestFileDialog(scope, fileService, preferences, file);
            Messenger.GlobalMessenger.Publish(request);
            if (request.DialogResult)
            {
                file = request.File;
            }

            return request.DialogResult;
        }
    }
}
