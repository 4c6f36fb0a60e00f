/*
 * Declares event args holding a sequence of file paths, plus handler delegates for drop and
 * can-drop events. Files is set only through the constructor.
 */
using System;
using System.Collections.Generic;

namespace Frontend.WPF.DragAndDrop
{
    public delegate void DropFilesEventHandler(Object sender, DropFilesEventArgs files);

    public delegate void CanDropFilesEventHandler(Object sender, CanDropFilesEventArgs files);

    public class DropFilesEventArgs : EventArgs
    {
        public DropFilesEventArgs(IEnumerable<String> files)
        {
            Files = files;
        }

        public IEnumerable<String> Files { get; private set; }
    }
}
