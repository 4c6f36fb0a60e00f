/*
 * Carries dropped file paths plus a settable CanDrop flag, which starts as the constructor's
 * default (false unless given).
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Frontend.WPF.DragAndDrop
{
    public class CanDropFilesEventArgs : DropFilesEventArgs
    {
        public CanDropFilesEventArgs(IEnumerable<String> files, Boolean defaultCanDrop = false)
            : base(files)
        {
            CanDrop = defaultCanDrop;
        }

        public Boolean CanDrop { get; set; }
    }
}
