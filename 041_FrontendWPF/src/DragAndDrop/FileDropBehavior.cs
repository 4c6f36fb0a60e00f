using System.Windows;
using JetBrains.Annotations;

namespace Frontend.WPF.DragAndDrop
{
    /// <summary>
    /// Behavior that enables the dropping of file(s) onto a control.
    /// </summary>
    /// <seealso cref="DropBehaviorBase" />
    [UsedImplicitly]
    public sealed class FileDropBehavior : DropBehaviorBase<IDroppableFiles>
    {
        /// <summary>
        /// Copy is used so that dropped files are not shown as moved away from their source.
        /// </summary>
        public FileDropBehavior()
        {
            // Local default DropEffect (can be overwritten externally in XAML)
            DropEffect = DragDropEffects.Copy;
        }

        /// <summary>
        /// Sets CanDrop from the view model only when the drag holds a non-empty string array of
        /// file paths; otherwise CanDrop keeps its previous value and false is returned.
        /// </summary>
        protected override bool OnDragEnter(object sender, DragEventArgs e)
        {
            var success = false;
            var viewModel = AssociatedObject.DataContext as IDroppableFiles;
            if (viewModel != null && e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // Status: Dragged file over target
                if (e.Data.GetData(DataFormats.FileDrop) is string[] files)
                {
                    // An empty file list is treated like no file data, so the view model is never
                    // asked about zero files.
                    if (files.Length > 0)
                    {
                        CanDrop = viewModel.CanDrop(files);
                        success = true;
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Hands the paths to the view model only when at least one file is present; unlike
        /// FrameworkElementDropBehavior, CanDrop is not checked here.
        /// </summary>
        protected override bool OnDrop(object sender, DragEventArgs e)
        {
            var success = false;
            var viewModel = AssociatedObject.DataContext as IDroppableFiles;
            if (viewModel != null && e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // Status: Dropped file onto target
                if (e.Data.GetData(DataFormats.FileDrop) is string[] files)
                {
                    if (files.Length > 0)
                    {
                        viewModel.Drop(files);
                        success = true;
                    }
                }
            }

            return success;
        }

        protected override bool OnDragOver(object sender, DragEventArgs e)
        {
            // Status: File is dragged over target
            return true;
        }

        /// <summary>
        /// Returns true without clearing anything, because this behavior draws no highlight that
        /// would need removing.
        /// </summary>
        protected override bool OnLeave(object sender, DragEventArgs e)
        {
            // doesn't really matter because nothing is highlighted by default
            return true;
        }
    }
}
