using System;
using System.Windows.Media.Imaging;
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;
using SYVARO.Pictures.Views;

namespace SYVARO.Pictures.ViewModels
{
    /// <summary>
    /// Backs the picture viewer window and raises ViewerClosed when the view closes.
    /// </summary>
    public class ViewerViewModel : ViewModelBase<ViewerView>
    {
        private const int MaxWidth = 1024;
        private const int MaxHeight = 768;
        private BitmapImage image;
        public WeakEvent ViewerClosed = new WeakEvent();

        public ViewerViewModel(ViewerView view, BitmapImage image) : base(view)
        {
            this.Image = image;
            View.Closed += OnViewClosed;
        }

        public BitmapImage Image
        {
            get
            {
                return image;
            }
            set
            {
                image = value;
                Notify(() => Image);
                Notify(() => Width);
                Notify(() => Height);
            }
        }

        /// <summary>
        /// Math.Min makes 1024 a cap: a 640-wide image gives 640, a 2000-wide image gives 1024.
        /// </summary>
        public double Width
        {
            get
            {
                return Math.Min(MaxWidth, image.Width);
            }
        }

        /// <summary>
        /// Same rule for height: 768 is a cap, and lower images keep their own height.
        /// </summary>
        public double Height
        {
            get
            {
                return Math.Min(MaxHeight, image.Height);
            }
        }

        private void OnViewClosed(object sender, EventArgs e)
        {
            ViewerClosed.Fire();
        }
    }
}
