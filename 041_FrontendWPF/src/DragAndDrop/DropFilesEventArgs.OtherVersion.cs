/*
 * Carries the dropped file paths, exactly as given to the constructor, to event handlers.
 */
using System;
using System.Collections.Generic;

namespace Frontend.WPF.DragAndDrop
{
    public class DropFilesEventArgs : EventArgs
    {
        public DropFilesEventArgs(IEnumerable<string> files)
        {
            Files = files;
        }
        public IEnumerable<string> Files { get; }
    }
}
