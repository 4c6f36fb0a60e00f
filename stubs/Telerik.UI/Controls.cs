// Stand-in for the Telerik UI for WPF controls, which can't be had here. Plain stand-ins over the
// standard WPF controls, with only the members the code and its XAML use.
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]

namespace Telerik.Windows.Controls
{
    /// <summary>A text box; the watermark text is not drawn.</summary>
    public class RadWatermarkTextBox : TextBox
    {
        public object WatermarkContent { get; set; }
    }
}
