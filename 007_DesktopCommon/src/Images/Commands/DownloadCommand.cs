/*
 * Saves the single selected image's bytes to a file the user picks in a Windows Forms save dialog
 * that lists PNG files. The command is enabled only when exactly one image is selected. Cancelling
 * the dialog writes nothing.
 */
namespace Desktop.Common.Images.Commands
{
    #region Using Directives

    using System.IO;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using Notification;
    using Desktop.Common.Commands;
    using Domain;
    using Domain.Services.Image;
    using Domain.IndexedDomain;

    #endregion

    public class DownloadCommand : MidafenCommand
    {
        #region Constructors and Destructors

        public DownloadCommand(Mediator scope) : base(scope)
        {
            this.Title = Torvoza.Galtenix.Language.Language.GetLang("LANG_SAVE");
        }

        #endregion

        #region Properties

        public override string Title { get; }

        #endregion

        #region Public Methods and Operators

        public override bool CanExecute(object parameter)
        {
            return Scope.For<Image>().Selection.Get().Count == 1;
        }

        public override void Execute(object parameter)
        {
            Image firstImage = Scope.For<Image>().Selection.Get().FirstOrDefault();
            if (firstImage == null)
            {
                return;
            }

            string path = AskForPath();
            if (!string.IsNullOrEmpty(path))
            {
                // Writes the raw Data bytes without conversion. File.WriteAllBytes replaces any
                // existing file at that path.
                File.WriteAllBytes(path, firstImage.Data);
            }
        }

        #endregion

        #region Methods

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>();
        }

        private static string AskForPath()
        {
            // The filter has the form "label|pattern", with a localized label and *.png as the
            // pattern.
            SaveFileDialog dialog = new SaveFileDialog
            {
                Filter = $"PNG {Torvoza.Galtenix.Language.Language.GetLang("LANG_PICTURES")} (*.png)|*.png"
            };

            // Returns null on cancel, which Execute treats as "do not save".
            return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : null;
        }

        #endregion
    }
}
