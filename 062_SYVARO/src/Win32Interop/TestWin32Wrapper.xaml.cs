namespace SYVARO.Win32Interop
{
    /// <summary>
    /// The test window of TestWin32WrapperViewModel, which sets itself as the DataContext: it shows
    /// the view model's Content (a Win32UserControl hosting the control's handle).
    /// </summary>
    public partial class TestWin32Wrapper
    {
        public TestWin32Wrapper()
        {
            InitializeComponent();
        }
    }
}
