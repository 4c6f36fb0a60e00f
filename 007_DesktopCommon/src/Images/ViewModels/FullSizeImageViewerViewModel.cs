/*
 * Backs a separate viewer window for one bitmap. The view is created here, its size is the
 * picture's size capped at 1024 by 768, and closing the window fires ViewerClosed to whoever
 * listens.
 */
using System;
using System.Windows.Media.Imaging;
using Desktop.Common.Images.Views;

namespace Desktop.Common.Images.ViewModels
{
    public class FullSizeImageViewerViewModel : Frontend.WPF.ViewModel.ViewModelBase<FullSizeImageViewerView>
    {
        private const int MaxWidth = 1024;
        private const int MaxHeight = 768;
        public Infrastructure.Notification.WeakEvent ViewerClosed { get; set; } = new Infrastructure.Notification.WeakEvent();
        public FullSizeImageViewerViewModel(BitmapImage image) : base(new FullSizeImageViewerView())
        {
            Image = image;
            View.Closed += OnViewClosed;
        }

        private BitmapImage image;
        public BitmapImage Image
        {
            get { return image;}
            // Width and Height are computed from the bitmap, so they are re-notified whenever it
            // is replaced.
            set
            {
                image = value;
                Notify(() => Image);
                Notify(() => Width);
                Notify(() => Height);
            }
        }

        public double Width
        {
            // Math.Min makes these a maximum: a 500x400 picture gets a 500x400
            // window, a 2000 px wide one gets 1024.
            get { return Math.Min(MaxWidth, image.Width); }
        }

        public double Height
        {
            // Each axis is capped on its own: a 2000x1000 picture gives a 1024x768 window.
            get { return Math.Min(MaxHeight, image.Height); }
        }

        void OnViewClosed(object sender, EventArgs e)
        {
            ViewerClosed.Fire();
        }

    }
}
