/*
 * Code-behind for one editable image row. Button labels come from the language table, and each
 * button only raises an event for the owner to act on; change and download first show a file
 * dialog.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Frontend.WPF.View;
using Microsoft.Win32;

namespace Torvoza.Galtenix.Settings.View
{

    /// <summary>
    /// One logo of the logos page: the picture with its label, and change, download and delete
    /// buttons. Change and download ask for the file first.
    /// </summary>
    public partial class ImageEditView : UserControl, IView
    {
        /// <summary>
        /// Used by both the open and the save dialog, so both offer the same image types.
        /// </summary>
        private const string ImageFilter = "Images|*.png;*.jpg;*.jpeg;*.bmp;*.gif";

        public ImageEditView()
        {
            InitializeComponent();
            editButton.Content = Languages.Language.GetLang("LANG_CHANGE");
            downloadButton.Content = Languages.Language.GetLang("LANG_DOWNLOAD");
            deleteButton.Content = Languages.Language.GetLang("LANG_DELETE");
        }

        /// <summary>
        /// Receives the full path of the file the user picked.
        /// </summary>
        public event Action<string> Edit;

        public event Action<string> Download;

        public event Action Delete;

        public event Action DisplayFullPicture;

        private void OnEdit(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog { Filter = ImageFilter };
            // ShowDialog returns true only when the user confirms, so a cancelled dialog raises no
            // event.
            if (dialog.ShowDialog() == true)
            {
                Edit?.Invoke(dialog.FileName);
            }
        }

        private void OnDownload(object sender, RoutedEventArgs e)
        {
            // A name typed without an extension gets .png added.
            var dialog = new SaveFileDialog { Filter = ImageFilter, DefaultExt = ".png" };
            if (dialog.ShowDialog() == true)
            {
                Download?.Invoke(dialog.FileName);
            }
        }

        private void OnDelete(object sender, RoutedEventArgs e) => Delete?.Invoke();

        /// <summary>
        /// Clicking the picture only raises the event; the owner decides how to show it.
        /// </summary>
        private void OnImageClicked(object sender, MouseButtonEventArgs e) => DisplayFullPicture?.Invoke();
    }
}
