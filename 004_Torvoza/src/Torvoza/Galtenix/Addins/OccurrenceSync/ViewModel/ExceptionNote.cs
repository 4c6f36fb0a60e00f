/*
 * Base view model for the exception notes. It creates its own ExceptionNoteView and keeps a
 * details-visible flag in step with the view's show and hide clicks. It also declares the
 * exception flag and the short and detailed texts that each subclass supplies, and offers a helper
 * that turns a system icon into a WPF image source.
 */
namespace Torvoza.Galtenix.Addins.OccurrenceSync.ViewModel
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Documents;
    using System.Windows.Interop;
    using System.Windows.Media;
    using Frontend.WPF.ViewModel;
    using View;

    public abstract class ExceptionNote : ViewModelBase<ExceptionNoteView>
    {
        private bool isDetailedDescriptionVisible;

        protected ExceptionNote()
            : base(new ExceptionNoteView())
        {
            // The view reports clicks and this handler stores the result, so the flag follows the
            // hyperlinks.
            this.View.ToggleDetailsVisibility += isExpanded => this.IsDetailedDescriptionVisible = isExpanded;
        }

        public bool HideRoomInfo { get; set; }

        public abstract bool HasExceptions { get; }

        public bool IsDetailedDescriptionVisible
        {
            get { return this.isDetailedDescriptionVisible; }
            set
            {
                this.isDetailedDescriptionVisible = value;
                // Raises change notification so bindings can show or hide the details area.
                this.Notify(() => this.IsDetailedDescriptionVisible);
            }
        }

        public abstract IEnumerable<Inline> ShortDescription { get; }

        public abstract string DetailedDescriptionText { get; }

        protected ImageSource ToImageSource(Icon icon)
        {
            return Imaging.CreateBitmapSourceFromHIcon(
            icon.Handle,
            System.Windows.Int32Rect.Empty,
            System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }
    }
}
