/*
 * Holds one bitmap for a viewer window and exposes display sizes capped at 1024 by 768 pixels.
 * Setting Image re-raises Image, Width and Height, because both sizes are computed from the
 * bitmap. When the window closes, the view's Closed event is forwarded as the weak ViewerClosed
 * event.
 */
namespace Desktop.Common.Images.ViewModels
{
    using System;
    using System.Windows.Media.Imaging;

    using Common.Images.Views;

    using Frontend.WPF.ViewModel;

    using Infrastructure.Notification;

    public class ViewerViewModel : ViewModelBase<ViewerView>
    {
        #region Constructors and Destructors

        public ViewerViewModel(BitmapImage image)
            : base(new ViewerView())
        {
            this.Image = image;

            // The handler forwards each close of the view to ViewerClosed.
            this.View.Closed += this.OnViewClosed;
        }

        #endregion

        #region Public Properties

        public BitmapImage Image
        {
            get
            {
                return this.image;
            }

            set
            {
                this.image = value;

                // Width and Height are computed, so they are re-raised here with Image.
                this.Notify(() => this.Image);
                this.Notify(() => this.Width);
                this.Notify(() => this.Height);
            }
        }

        /// <summary>
        /// Never more than 1024 (768 for Height). A 500-pixel-wide image reports 500; a 2000-pixel
        /// one reports 1024.
        /// </summary>
        public double Width => Math.Min(MaxWidth, this.image.Width);

        /// <summary>
        /// A 600-pixel-high image reports 600; a 900-pixel-high one reports 768.
        /// </summary>
        public double Height => Math.Min(MaxHeight, this.image.Height);

        /// <summary>
        /// Fired without arguments once the view has closed.
        /// </summary>
        public WeakEvent ViewerClosed { get; set; } = new WeakEvent();

        private void OnViewClosed(object sender, EventArgs e)
        {
            this.ViewerClosed.Fire();
        }

        #endregion

        #region Fields

        /// <summary>
        /// Caps used by Width and Height; larger bitmaps report the cap.
        /// </summary>
        private const int MaxWidth = 1024;

        private const int MaxHeight = 768;

        private BitmapImage image;

        #endregion
    }
}
