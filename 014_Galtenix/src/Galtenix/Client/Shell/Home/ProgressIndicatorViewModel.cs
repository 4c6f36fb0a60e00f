/*
 * Plain data holder for one progress bar: Maximum is the total and FeaturedMeasure the part
 * reached.
 */
using Frontend.WPF.ViewModel;

namespace Galtenix.Client.Shell.Home
{
    internal class ProgressIndicatorViewModel : ViewModelBase
    {
        public string Label { get; set; }

        public string ToolTip { get; set; }

        public int Maximum { get; set; }
        
        public int FeaturedMeasure { get; set; }
    }
}
