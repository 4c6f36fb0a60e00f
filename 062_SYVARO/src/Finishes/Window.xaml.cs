/*
 * Window whose layout comes from its XAML markup.
 */
namespace SYVARO.Finishes
{
    public partial class Window : System.Windows.Window
    {
        public Window()
        {
            InitializeComponent();
        }
    }
}
