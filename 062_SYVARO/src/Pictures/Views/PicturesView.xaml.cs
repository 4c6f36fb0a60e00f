/*
 * Turns dragged files, dragged stream contents and Ctrl+V pastes into byte arrays, and fires each
 * one through FileDropped for the view model to upload. File paths are read whole. Clipboard
 * images are encoded as a single-frame PNG. Explicit IView members hand over the data context and
 * expose the control's dispatcher.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Frontend.WPF.View;
using Infrastructure.Notification;

namespace SYVARO.Pictures.Views
{
    public partial class PicturesView : UserControl, IView
    {
        public WeakEvent<byte[]> FileDropped = new WeakEvent<byte[]>();

        public PicturesView()
        {
            InitializeComponent();
        }

        private void DockPanelDrop(object sender, DragEventArgs e)
        {
            // Without a file-drop format, the data may hold raw contents under "FileContents". If
            // that cast or read throws, the code falls through to the path handling below.
            if (!e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                try
                {
                    var m = (System.IO.MemoryStream)e.Data.GetData("FileContents");
                    FileDropped.Fire(m.ToArray());
                    m.Close();
                    e.Handled = true;
                    return;
                }
                catch (Exception) {  }
            }
        
            // Each dropped path is read whole and fired separately, so dropping several files
            // raises one event per file; a folder or unreadable file is skipped.
            var droppedPaths = (String[])e.Data.GetData(DataFormats.FileDrop);
            // On the fall-through path GetData can return null, so an empty array is used and
            // nothing is fired.
            OnFilesCopyPasted(droppedPaths ?? new String[0]);
            e.Handled = true;
        }

        private void OnFilesCopyPasted(System.Collections.IEnumerable files)
        {
            foreach (string file in files)
            {
                byte[] data;
                // A path that cannot be read is skipped without stopping the rest of the list.
                try { data = System.IO.File.ReadAllBytes(file); }
                catch (Exception) { continue; }
                FileDropped.Fire(data);
            }
        }

        private void UserControlKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.V)
            {
                // Either Ctrl key counts. A file list on the clipboard takes priority over an
                // image.
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    if (Clipboard.ContainsFileDropList())
                    {
                        OnFilesCopyPasted(Clipboard.GetFileDropList());
                    }
                    else
                    {
                        try
                        {
                            var bmp = Clipboard.GetImage();
                            // The clipboard bitmap is written as one PNG frame into memory, and
                            // the resulting bytes are fired exactly like a dropped file.
                            PngBitmapEncoder png = new PngBitmapEncoder();
                            byte[] byteImage = new byte[0];
                            using (System.IO.MemoryStream m = new System.IO.MemoryStream())
                            {
                                png.Frames.Add(BitmapFrame.Create(bmp));
                                png.Save(m);
                                byteImage = m.ToArray();
                                m.Close();
                            }
                            FileDropped.Fire(byteImage);

                        }
                        catch (Exception)
                        {
                            // copy / paste function can throw exceptions, it seems.
                        }
                    }
                    // The key is marked handled for any Ctrl+V, even when nothing could be pasted.
                    e.Handled = true;
                }
            }
        }

        object IView.DataContext
        {
            // Lets the view model layer set the binding context through IView without depending on
            // UserControl.
            set { DataContext = value; }
        }

        Dispatcher IView.Dispatcher { get { return Dispatcher; } }

        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
        }
    }
}
