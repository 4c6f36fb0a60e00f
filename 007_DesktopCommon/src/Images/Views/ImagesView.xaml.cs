/*
 * Turns drag-and-drop and Ctrl+V paste on this view into byte arrays for subscribers. Every path
 * first fires FileDropping with a FileDroppingEvent that describes the incoming data. Subscribers
 * can set CancelEvent on that event to stop delivery. If nothing cancels, FileDropped fires once
 * for each file or stream. File paths are read with File.ReadAllBytes, and clipboard images are
 * re-encoded as PNG first.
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
    /// Interaction logic for ImagesView.xaml
    /// </summary>
    public partial class ImagesView : IView
    {
        /// <summary>
        /// Raised with the full contents of one item; a multi-file drop or paste raises it once per
        /// file, in list order.
        /// </summary>
        public WeakEvent<byte[]> FileDropped = new WeakEvent<byte[]>();
        /// <summary>
        /// Raised before any FileDropped for the same gesture; a subscriber setting CancelEvent
        /// suppresses all of them.
        /// </summary>
        public WeakEvent<FileDroppingEvent> FileDropping = new WeakEvent<FileDroppingEvent>();

        public ImagesView()
        {
            InitializeComponent();
        }

        private void DockPanelDrop(object sender, DragEventArgs e)
        {
            // Non-file drops try the "FileContents" format as a MemoryStream; any exception,
            // including a failed cast, is swallowed and control falls through to the FileDrop
            // lookup below.
            if (!e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                try
                {
                    var objStream = (MemoryStream) e.Data.GetData("FileContents");                    
                    if (objStream == null) return;
                    // Only one stream is taken, so files[0] is the sole element used.
                    var files = new [] {objStream.ToArray()};
                    objStream.Close();

                    var sendEvent = new FileDroppingEvent { StreamLenght = files[0].Length, Type = FileDroppingEventType.Stream };
                    FileDropping.Fire(sendEvent);

                    if (sendEvent.CancelEvent)
                    {
                        e.Handled = true;
                        return;
                    }

                    FileDropped.Fire(files[0]);
                    e.Handled = true;
                    return;
                }
                catch (Exception)
                {
                }
            }
            var dvFilenames = (string[])e.Data.GetData(DataFormats.FileDrop);
            // Drops with no file list are still marked handled, so nothing is delivered and
            // nothing else processes them.
            if (dvFilenames == null)
            {
                e.Handled = true;
                return;
            }

            var fileDroppingEvent = new FileDroppingEvent { Type = FileDroppingEventType.File, Files = dvFilenames };
            FileDropping.Fire(fileDroppingEvent);

            if (fileDroppingEvent.CancelEvent)
            {
                e.Handled = true;
                return;
            }

            foreach (string fileName in dvFilenames)
            {
                // Read errors are not caught, so files after a failing one are not delivered.
                byte[] bufferFile = File.ReadAllBytes(fileName);
                FileDropped.Fire(bufferFile);
            }
            e.Handled = true;
        }

        private void OnFilesCopyPasted(StringCollection files)
        {
            // The StringCollection is copied to a List so subscribers see the paths before any
            // file is read.
            var sendEvent = new FileDroppingEvent { Type = FileDroppingEventType.File, Files = files.Cast<string>().ToList() };
            FileDropping.Fire(sendEvent);

            if (sendEvent.CancelEvent) return;

            foreach (string fileName in files)
            {
                byte[] bufferFile = File.ReadAllBytes(fileName);
                FileDropped.Fire(bufferFile);
            }
        }

        private void UserControlKeyDown(object sender, KeyEventArgs e)
        {
            // Only V with either Ctrl key counts; other keys leave the event unhandled.
            if (!(e.Key == Key.V && (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)))) return;

            if (Clipboard.ContainsFileDropList())
            {
                OnFilesCopyPasted(Clipboard.GetFileDropList());
            }
            else
            {
                // Any failure while reading the clipboard image or encoding it returns early
                // without marking the key handled.
                try
                {
                    var source = Clipboard.GetImage();
                    var encoder = new PngBitmapEncoder();
                    var ms = new MemoryStream();

                    // With no clipboard image the encoder gets no frames.
                    if (source != null)
                        encoder.Frames.Add(BitmapFrame.Create(source));

                    encoder.Save(ms);
                    byte[] files = ms.ToArray();
                    ms.Close();

                    var sendEvent = new FileDroppingEvent { StreamLenght = files.Length, Type = FileDroppingEventType.Stream };
                    FileDropping.Fire(sendEvent);

                    if (sendEvent.CancelEvent)
                    {
                        e.Handled = true;
                        return;
                    }

                    FileDropped.Fire(files);
                }
                catch (Exception)
                {
                    return;
                }
            }
            // Reached after a file-list paste or a delivered image.
            e.Handled = true;

        }
    }
}
