/*
 * Lets the user drop or paste files and images onto the pane, and hands each payload as a byte
 * array to FileDropped listeners. Drops and Ctrl+V pastes take one of two routes. The first is raw
 * content: a dragged FileContents stream, or a clipboard image re-encoded as PNG. The second is a
 * list of file paths that are read from disk one at a time. On each route FileDropping fires first
 * with a FileDroppingEvent describing the payload, and a listener that sets CancelEvent keeps
 * FileDropped from firing.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Desktop.Common.Events;
using Frontend.WPF.View;
using Infrastructure.Notification;

namespace Desktop.Common.Images.Views
{
    /// <summary>
    /// Interaction logic for ImagePaneView.xaml
    /// </summary>
    public partial class ImagePaneView : IView
    {
        /// <summary>
        /// Fired once for stream or pasted-image content, and once per readable file for a path
        /// list.
        /// </summary>
        public WeakEvent<byte[]> FileDropped = new WeakEvent<byte[]>();
        public WeakEvent<FileDroppingEvent> FileDropping = new WeakEvent<FileDroppingEvent>();

        public ImagePaneView()
        {
            InitializeComponent();
        }

        private void DockPanelDrop(object sender, DragEventArgs e)
        {
            FileDroppingEvent eventInfo = null;
            // Without a file path list, the drop is tried as in-memory content under the
            // FileContents format. Any exception there, including a payload that is not a
            // MemoryStream, falls through to the path-list branch below.
            if (!e.Data.GetDataPresent(DataFormats.FileDrop)) // Stream
            {
                try
                {
                    MemoryStream ms = (MemoryStream)e.Data.GetData("FileContents");
                    if (ms == null) return;
                    var fileBytes = ms.ToArray();
                    ms.Close();

                    eventInfo = new FileDroppingEvent() { StreamLenght = fileBytes.Length, Type = FileDroppingEventType.Stream };
                    FileDropping.Fire(eventInfo);
                    if (eventInfo.CancelEvent)
                    {
                        e.Handled = true;
                        return;
                    }

                    FileDropped.Fire(fileBytes);
                    e.Handled = true;
                    return;
                }
                catch (Exception)
                {
                    // Fall back to file handling
                }
            }

            // File
            var data = (string[])e.Data.GetData(DataFormats.FileDrop);
            // Also reached when the data holds no file path list; the drop is still marked
            // handled.
            if (data == null)
            {
                e.Handled = true;
                return;
            }

            eventInfo = new FileDroppingEvent() { Type = FileDroppingEventType.File, Files = data };
            FileDropping.Fire(eventInfo);
            if (eventInfo.CancelEvent)
            {
                e.Handled = true;
                return;
            }

            FireFilesDropped(data);
            e.Handled = true;
        }

        /// <summary>
        /// Copy paste of multiple files
        /// </summary>
        private void OnFilesCopyPasted(StringCollection files)
        {
            // The StringCollection is copied into a list so that FileDropping listeners can
            // inspect the paths before any file is read.
            var eventInfo= new FileDroppingEvent() { Type = FileDroppingEventType.File, Files = files.Cast<string>().ToList() };
            FileDropping.Fire(eventInfo);
            if (eventInfo.CancelEvent)
            {
                return;
            }

            FireFilesDropped(files);
        }

        // One FileDropped per file, in drop order. A file that cannot be read is skipped.
        private void FireFilesDropped(System.Collections.IEnumerable files)
        {
            // The foreach casts each element to string, so the method accepts both the string
            // array from a drop and the StringCollection from the clipboard.
            foreach (string s in files)
            {
                byte[] fileBytes;
                try { fileBytes = File.ReadAllBytes(s); }
                catch (Exception) { continue; }
                FileDropped.Fire(fileBytes);
            }
        }

        private void UserControlKeyDown(object sender, KeyEventArgs e)
        {
            // Only V pressed with either Ctrl key continues. Any other key is returned unhandled.
            if (e.Key != Key.V || (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl)))
            {
                return;
            }
            
            // File copy paste
            if (Clipboard.ContainsFileDropList())
            {
                OnFilesCopyPasted(Clipboard.GetFileDropList());
            }
            else  // image copy paste
            {
                try
                {
                    var bitmap = Clipboard.GetImage();
                    var encoder = new PngBitmapEncoder();
                    var memoryStream = new MemoryStream();
                    // With no clipboard image, no frame is added before Save. An exception from
                    // any step is caught below, and the method returns without marking the key
                    // handled.
                    if (bitmap != null)                    
                    {
                        encoder.Frames.Add(BitmapFrame.Create(bitmap));
                    }

                    encoder.Save(memoryStream);

                    var fileBytes =  memoryStream.ToArray();
                    memoryStream.Close();

                    var eventInfo = new FileDroppingEvent() { StreamLenght = fileBytes.Length, Type = FileDroppingEventType.Stream };
                    FileDropping.Fire(eventInfo);
                    if (eventInfo.CancelEvent)
                    {
                        e.Handled = true;
                        return;
                    }

                    FileDropped.Fire(fileBytes);
                }
                catch (Exception)
                {
                    // Ignore paste image errors
                    return;
                }
            }

            // Reached after a file-list paste, whether or not a listener cancelled it, and after a
            // delivered image.
            e.Handled = true;
        }
    }
}
