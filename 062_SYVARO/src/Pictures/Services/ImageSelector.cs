/*
 * Shows a multi-select open-file dialog filtered to common image extensions and passes the chosen
 * paths to a callback.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace SYVARO.Pictures.Services
{
    public class ImageSelector
    {
        public void SelectFiles(System.Action<IEnumerable<string>> onFileNamesSelected)
        {
            var dlg = new OpenFileDialog
            {
                Filter = "Image files|*.JPG;*.JPEG;*.GIF;*.BMP;*.TIFF;*.TIF;*.PNG",
                Multiselect = true
            };

            // Cancelling the dialog means the callback is never invoked.
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                onFileNamesSelected(dlg.FileNames);
            }
        }
    }
}
